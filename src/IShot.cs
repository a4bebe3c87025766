using UnityEngine;

/// <summary>
/// Any renderable which could Enable/Disable Shot function.
/// </summary>

public interface IShot {
	/// <summary>
	/// en turns the shot function on when true and off when false.
	/// </summary>
	void EnableShot(bool en);

}
