/*
 * On start, fills its own transform with a grid of m_Block clones, 50 columns by 10 rows, each
 * turned to a random whole-degree angle around z.
 */
using System;
using UnityEngine;

public class MineralsHandler : MonoBehaviour
{
	[SerializeField]
	private UITexture m_BG;

	[SerializeField]
	private Transform m_Block;

	[SerializeField]
	private Transform m_Molot;

	[SerializeField]
	private BorderMoveHandler m_Bord;

	public MineralsHandler()
	{
	}

	private void Start()
	{
		this.NewMethod();
	}

	private void Update()
	{
	}

	private void NewMethod()
	{
		int num = 0x32;
		int num2 = 10;
		Vector3 vector = new Vector3(-400f, 190f, 0f);
		for (int i = 0; i < num; i++)
		{
			for (int j = 0; j < num2; j++)
			{
				Transform transform = UnityEngine.Object.Instantiate(this.m_Block) as Transform;
				transform.parent = base.transform;
				transform.localScale = Vector3.one;
				Vector3 zero = Vector3.zero;
				// Blocks sit 15 units apart from the corner (-400, 190), so column 49 lands at x
				// 335 and row 9 at y 55.
				zero.x = vector.x + (float)(i * 0xf);
				zero.y = vector.y - (float)(j * 0xf);
				transform.localPosition = zero;
				// Integer Range excludes 360, giving angles from 0 to 359.
				transform.localRotation = Quaternion.Euler(0f, 0f, (float)UnityEngine.Random.Range(0, 0x168));
			}
		}
	}
}
