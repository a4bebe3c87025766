/*
 * Forces this object's local scale back to one every frame, including in the editor.
 */
#region

using UnityEngine;

#endregion

[ExecuteInEditMode]
internal class ScaleConstraint : MonoBehaviour
{
	private void Update()
	{
		base.gameObject.transform.localScale = Vector3.one;
	}
}
