/*
 * Groups one text line's letter quads with its bounding rectangle and letter count.
 */
using UnityEngine;

public struct FLetterQuadLine {
    public Rect bounds;
    public int letterCount;
    public FLetterQuad[] quads;
}
