/*
 * Moves the attached BoxCollider's center along z: enabling applies the stored zOrder,
 * SetZorderMerchArena sets any whole-number depth, and ReSetZorderMerchArena applies the stored
 * value again.
 */
using UnityEngine;

public class MerchArenaTutor : MonoBehaviour
{
	private float zOrder;

	public MerchArenaTutor()
	{
		this.zOrder = -0.5f;
	}

	private void OnEnable()
	{
		Vector3 center = base.GetComponent<BoxCollider>().center;
		center.z = this.zOrder;
		base.GetComponent<BoxCollider>().center = center;
	}

	private void SetZorderMerchArena(int z)
	{
		Vector3 center = base.GetComponent<BoxCollider>().center;
		center.z = (float)z;
		base.GetComponent<BoxCollider>().center = center;
	}

	private void ReSetZorderMerchArena()
	{
		this.OnEnable();
	}

	private void Start()
	{
		// OnEnable runs before Start, so this normally reads back the value OnEnable just applied.
		this.zOrder = base.GetComponent<BoxCollider>().center.z;
	}

	private void Update()
	{
	}
}
