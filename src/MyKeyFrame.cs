using System;
using UnityEngine;

/// <summary>
/// One frame of a sprite key-frame sequence: the sprite shown, its pivot and its scale.
/// </summary>
[Serializable]
public class MyKeyFrame
{
	public string spriteName;
	public Vector2 pivot;
	public Vector2 scale = Vector2.one;
}
