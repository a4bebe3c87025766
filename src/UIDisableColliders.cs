/*
 * Sets the collider enabled state on this object and every descendant, limited to names in
 * m_DisElemetns, or all of them when that list is empty. Calls made before Start are stored and
 * replayed once Start builds the name list.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/Disable Colliders")]
public class UIDisableColliders : MonoBehaviour{
	#region Variables
	[SerializeField] string[] m_DisElemetns;
	bool started = false;
	List<string> lst;
	bool init_dis = false;
	bool disable = false;
	#endregion

	#region Functions
	#region Private
	void DisableCollider(bool dis){
		if (lst.Contains (gameObject.name) || lst.Count == 0) {
			if (gameObject.collider != null)
				gameObject.collider.enabled = !dis;
		}
		UpdateChilds (gameObject.transform.GetEnumerator (),dis);
	}

	void Start () {
		lst = new List<string> ();
		lst.AddRange (m_DisElemetns);
		started = true;
		// A request made before Start is applied here; only the last such request is kept.
		if (init_dis) {
			init_dis = false;
			DisableCollider(disable);
		}
	}

	/// <summary>
	/// Walks the children depth-first by recursing on each child's own enumerator.
	/// </summary>
	void UpdateChilds (System.Collections.IEnumerator ie, bool dis) {
		while (ie.MoveNext()) {
			Transform t = (Transform)ie.Current;
			if (lst.Contains (t.name) || lst.Count == 0) {
				if (t.collider != null)
					t.collider.enabled = !dis;
			}
			UpdateChilds (t.GetEnumerator (),dis);
		}
	}
	#endregion
	#region Internal
	internal void DisableCollidersElements(bool dis){
		if (started)
				DisableCollider (dis);
		else {
				disable = dis;
				init_dis = true;
		}
	}
	#endregion
	#endregion
}
