using UnityEngine;

/// <summary>
/// A value tween set up in the view and told apart by m_ID: its finish message carries the tween
/// itself, so the receiver can read the id.
/// </summary>
public class TweenValueParams : TweenValue
{
	public int m_ID = 0;
}
