/*
 * Sets up and steers a small bow character. FillAtlas, run at start and whenever updateAtlasNow is
 * set, points each Skeletone bone sprite at charAtlas and moves it to its metadata pivot. A press
 * turns dragging on; while it is on, vertical drag rotates BodyUp and horizontal drag changes
 * bowHandler's power1, and mouse exit or release turns it off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MiniBowHandler : MonoBehaviour
{
	public Transform BodyUp;

	public CharBody[] Skeletone;

	public UIAtlas charAtlas;

	public bool updateAtlasNow;

	private Vector2 tmpPoint;

	private Vector2 curPoint;

	private bool isDrag;

	public BowHandler bowHandler;

	public Transform Arrow;

	public MiniBowHandler()
	{
		this.tmpPoint = Vector2.zero;
		this.curPoint = Vector2.zero;
	}

	private void Start()
	{
		this.FillAtlas();
	}

	private void FillAtlas()
	{
		if (this.charAtlas != null && this.Skeletone.Length > 0)
		{
			Dictionary<string, SpriteMetadata> spritesMetadataInDict = SpriteAnimationUtility.ReadByteSpritesMetadataInDict();
			if (World.UseDebugLog)
			{
				Debug.LogWarning("spriteList " + spritesMetadataInDict.Count);
			}
			for (int i = 0; i < this.Skeletone.Length; i++)
			{
				// Sprite name is the atlas name without atlas_ plus an underscore and the
				// lower-case bone type, e.g. atlas_x with bone type Y gives x_y.
				string text = this.charAtlas.name.Replace("atlas_", string.Empty) + "_" + this.Skeletone[i].boneType.ToString().ToLower();
				this.Skeletone[i].sprite.atlas = this.charAtlas;
				this.Skeletone[i].sprite.spriteName = text;
				this.Skeletone[i].sprite.MakePixelPerfect();
				// Bones without a metadata entry keep their position; otherwise only x and y come
				// from the pivot and z is kept.
				if (spritesMetadataInDict.ContainsKey(text))
				{
					SpriteMetadata spriteMetadata = spritesMetadataInDict[text];
					Vector3 localPosition = this.Skeletone[i].sprite.transform.localPosition;
					if (World.UseDebugLog)
					{
						Debug.LogWarning(text + " = " + spriteMetadata.Pivot);
					}
					localPosition.x = spriteMetadata.Pivot.x;
					localPosition.y = spriteMetadata.Pivot.y;
					this.Skeletone[i].sprite.transform.localPosition = localPosition;
				}
			}
		}
	}

	private void Update()
	{
		if (this.updateAtlasNow)
		{
			// Cleared first so each request rebuilds only once.
			this.updateAtlasNow = false;
			this.FillAtlas();
		}
	}

	private void OnPress(bool pressed)
	{
		this.tmpPoint = UICamera.currentTouch.pos;
		if (World.UseDebugLog)
		{
			Debug.LogWarning("OnMouseDown");
		}
		// pressed is stored as given, so releasing the press also ends the drag.
		this.isDrag = pressed;
	}

	private void OnMouseExit()
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning("OnMouseExit");
		}
		this.isDrag = false;
	}

	private void OnMouseUp()
	{
		if (World.UseDebugLog)
		{
			Debug.LogWarning("OnMouseUp");
		}
		this.isDrag = false;
	}

	private void OnDrag(Vector2 delta)
	{
		if (this.isDrag)
		{
			Vector3 localEulerAngles = this.BodyUp.localEulerAngles;
			float num = this.bowHandler.power1;
			// Dragging up adds delta.y degrees to the z angle, and dragging right lowers power1 by
			// delta.x.
			localEulerAngles.z += delta.y;
			num += -delta.x;
			this.bowHandler.power1 = num;
			this.BodyUp.localEulerAngles = localEulerAngles;
			if (World.UseDebugLog)
			{
				Debug.LogWarning("OnMouseDrag = " + delta);
			}
		}
	}
}
