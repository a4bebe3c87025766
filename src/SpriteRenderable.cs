using UnityEngine;

/// <summary>
/// This renderver is responsible for information about image render
/// (if it's visible or not)
/// </summary>

internal interface SpriteRenderable {
    /// <summary>
    /// Checks visibility from a position and a radius.
    /// </summary>
    bool IsVisible(Vector2 pos, float radius);	//Find out if object is visible now
	void SetVisible(bool visible);				//Set object visible (slow renderer)

}
