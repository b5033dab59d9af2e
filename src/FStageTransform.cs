/*
 * Value type holding position, rotation and local scale; assignment copies all three.
 */
using UnityEngine;

public struct FStageTransform {
	public Vector3 position;
	public Quaternion rotation;
	public Vector3 localScale;
}
