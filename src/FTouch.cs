/*
 * Value record of one touch sample, with its phase from UnityEngine's TouchPhase.
 */
using UnityEngine;

public struct FTouch {

    public int fingerId;
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public int tapCount;
    public TouchPhase phase;

}
