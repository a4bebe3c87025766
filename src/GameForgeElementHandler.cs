/*
 * Handles one cell of a grid board: pressing, dragging and releasing over empty cells picks a
 * target for GUIGameForgeHandler.MoveToElement, and tween callbacks drive the cell's sprite
 * through arrive, replace, remove and create animations. Two static lists are shared by every
 * cell: listProcessElements holds cells with running animations, and input is ignored while it is
 * non-empty; listHilightElements holds the highlighted target. Animation finishes report back to
 * GUIGameForgeHandler so it can check the board and generate the next element.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameForgeElementHandler : MonoBehaviour
{
	public UISprite			sprite			= null;
	public UISlicedSprite	hilightSprite	= null;
	public BoxCollider		boxCollider		= null;
	public int				x				= 0;
	public int				y				= 0;
	
	internal string			pendingSpriteName	= string.Empty;
	internal string			pendingTag			= string.Empty;
	
	public bool				isExtraSlot		= false;
	
	public static List<GameForgeElementHandler> listProcessElements	= new List<GameForgeElementHandler>();
	public static List<GameForgeElementHandler> listHilightElements	= new List<GameForgeElementHandler>();

	internal string			pendingFxName	= string.Empty;
	
	void OnPress(bool pressed)
	{
		// Pressing an empty cell while a game runs and nothing animates clears older highlights
		// and highlights this one.
		if (pressed && 
			sprite == null		&& 
			GUIGameForgeHandler.instance.isGame	&& 
			listProcessElements.Count == 0)
		{
			listHilightElements.ForEach((t)		=>	t.SetHilight(false));
			listHilightElements.Clear();
			SetHilight(true);
			hilightSprite.alpha = GUIGameForgeHandler.instance.hilightAlpha;
		}
		
		// On release the move goes to listHilightElements[0], which dragging may have changed to a
		// cell other than the one pressed.
		if (!pressed && 
			sprite == null && 
			GUIGameForgeHandler.instance.isGame	&& 
			listProcessElements.Count == 0 && 
			listHilightElements.Count > 0)
		{
			GUIGameForgeHandler.MoveToElement(listHilightElements[0]);
			listHilightElements.Clear();
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		Ray ray									= Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] _hits						= Physics.RaycastAll(ray, 100000);
		bool onCell								= false;
		
		for (int i = 0; i < _hits.Length; ++i)
		{
			GameForgeElementHandler e			= _hits[i].transform.GetComponent<GameForgeElementHandler>();
			if (e != null &&
				GUIGameForgeHandler.instance.isGame	&& 
				listProcessElements.Count == 0)
			{
				onCell							= true;
				if (!listHilightElements.Contains(e))
				{
					// Only a cell not already highlighted resets the list, so dragging within one
					// cell adds no duplicate.
					listHilightElements.ForEach((t)	=>	t.SetHilight(false));
					listHilightElements.Clear();
					e.SetHilight(true);
				}
			}
		}
		
		// Off every cell (no hit, only other colliders, or while an animation runs) the highlight
		// and its target are dropped.
		if (!onCell)
		{
			listHilightElements.ForEach((t)		=>	t.SetHilight(false));
			listHilightElements.Clear();
		}
	}
	
	internal void SetHilight(bool _hilight)
	{
		if (_hilight)
		{
			listHilightElements.Add(this);
			
			hilightSprite.alpha	= GUIGameForgeHandler.instance.hilightAlpha;
		}
		else
		{
			TweenColor.Begin(hilightSprite.gameObject, 0.2f, GUIGameForgeHandler.instance.hilightColor);
		}
	}
	
	internal void MarkProcessing()
	{
		// A cell is listed at most once, so a single UnmarkProcessing frees it however many of its
		// animations were started.
		if (!listProcessElements.Contains(this))	listProcessElements.Add(this);
	}
	
	internal void UnmarkProcessing()
	{
		if (listProcessElements.Contains(this))		listProcessElements.Remove(this);
	}

	void OnEndTweenPosition(TweenPosition sender)
	{
		TweenColor.Begin(hilightSprite.gameObject, 0.2f, GUIGameForgeHandler.instance.hilightColor);
		// The sprite is taken from the tween's own object, and the tween component is then
		// removed.
		sprite										= sender.GetComponent<UISprite>();
		Destroy(sender);
		GUIGameForgeHandler.instance.gameSlot		= null;
		
		if (isExtraSlot)
			GUIGameForgeHandler.instance.PutToExtraSlot();
		else
		{
			GUIGameForgeHandler.instance.CheckElement(this);
			GUIGameForgeHandler.instance.SetPut(x, y);
		}
		
		GUIGameForgeHandler.instance.GenerateNextElement();
		
		UnmarkProcessing();
	}

	void OnEndUnion()
	{
		UnmarkProcessing();
		Destroy(sprite.gameObject);
		sprite							= null;
	}

	void OnEndUnionMain()
	{
		UnmarkProcessing();
		
		// Delete must run before Create: it reads sprite and clears it, and Create then sets the
		// new one.
		Delete();
		Create(pendingSpriteName);
		pendingSpriteName				= string.Empty;
		
		if (pendingFxName != string.Empty)
			World.PlayFx(pendingFxName);
		
		pendingFxName					= string.Empty;

		GUIGameForgeHandler.instance.SendMessage("ShootParticleOnCreateElement", transform.localPosition);
	}
	
	internal void Delete()
	{
		MarkProcessing();
		
		// sprite is cleared at once so the cell counts as empty while the old object shrinks to
		// zero and darkens over 0.25 s; OnEndDestroyScale then destroys it.
		TweenScale ts				= TweenScale.Begin(sprite.gameObject, 0.25f, Vector3.zero);
		TweenColor.Begin(sprite.gameObject, 0.25f, Color.black);
		ts.eventReceiver			= gameObject;
		ts.callWhenFinished			= "OnEndDestroyScale";
		sprite						= null;
	}
	
	void OnEndDestroyScale(UITweener sender)
	{
		UnmarkProcessing();
		Destroy(sender.gameObject);
	}
	
	internal void Create(string spriteName)
	{
		MarkProcessing();
		
		GameObject tmp				= new GameObject("resource");
		// The new sprite is a sibling of the cell at the same local position; after
		// MakePixelPerfect sets its natural scale, the tween grows it from zero to that scale.
		tmp.transform.parent		= transform.parent;
		tmp.transform.localPosition	= transform.localPosition;
		tmp.transform.localScale	= Vector3.one;
		
		UISprite t_sprite			= tmp.AddComponent<UISprite>();
		t_sprite.atlas				= GUIGameForgeHandler.instance.gameAtlas;
		t_sprite.spriteName			= spriteName;
		t_sprite.MakePixelPerfect();
		sprite						= t_sprite;
		
		TweenScale ts				= TweenScale.Begin(t_sprite.gameObject, 0.25f, t_sprite.transform.localScale);
		ts.from						= Vector3.zero;
		ts.eventReceiver			= gameObject;
		ts.callWhenFinished			= "OnEndCreateScale";
	}
	
	void OnEndCreateScale()
	{
		UnmarkProcessing();
		GUIGameForgeHandler.instance.CheckElement(this);
	}
}
