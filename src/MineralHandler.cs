/*
 * Once Move is called, the object drops by moveSpeed local units every frame and its collider
 * becomes a trigger. After grayTimer seconds the child sprite switches to the mi_010 texture.
 */
using UnityEngine;

public class MineralHandler : MonoBehaviour
{
	private float moveSpeed;

	private bool move;

	private float grayTimer;

	private UISprite spr;

	public MineralHandler()
	{
		this.moveSpeed = 5f;
		this.grayTimer = 0.1f;
	}

	private void Start()
	{
		this.spr = base.GetComponentInChildren<UISprite>();
	}

	internal void Move()
	{
		this.move = true;
		base.collider.isTrigger = true;
	}

	private void Update()
	{
		if (this.move)
		{
			// The step is not scaled by deltaTime, so fall speed follows frame rate.
			base.transform.localPosition += Vector3.down * this.moveSpeed;
			this.grayTimer -= Time.deltaTime;
			if (this.grayTimer <= 0f)
			{
				this.spr.TextureName = "mi_010";
			}
		}
	}
}
