/*
 * Declares label alignment choices, an empty letter-quad class, and contracts for objects that
 * take single or multi touches or update at a given depth.
 */
using UnityEngine;
    
public enum FLabelAlignment {
    Center,
    Left,
    Right,
    Custom
}

public class FLetterQuad {
}

public interface FSingleTouchableInterface {
    bool HandleSingleTouchBegan( FTouch touch );
    void HandleSingleTouchMoved( FTouch touch );
    void HandleSingleTouchEnded( FTouch touch );
    void HandleSingleTouchCanceled( FTouch touch );

    int touchPriority { get; }
}

public interface FMultiTouchableInterface {
    void HandleMultiTouch( FTouch[] touches);
}

public interface FRenderableLayerInterface {
    void Update(int depth);
}
