/*
 * Runs drag-and-drop for one inventory item icon. Initialize binds the icon to an item and its
 * parent slot, loads its texture and adds a timer overlay for blocked items. When a drag is
 * released, OnPress raycasts under the mouse for an inventory and slot and asks that inventory to
 * take the item; if there is no target or the inventory refuses, the icon tweens back to
 * restPosition. The end of that tween, OnEndTweenPosition, reparents the icon, rebuilds its
 * texture, strips drag components, sends holder messages and fires any one-shot callback. The
 * static PressHandler and DefaultScale are shared by all instances.
 */
using System;
using UnityEngine;

public class ItemHandler : MonoBehaviour
{
	/// <summary>
	/// If set, invoked with a null sender and null args at the start of each drag release.
	/// </summary>
	internal static EventHandler PressHandler;

	/// <summary>
	/// Base icon size of 50x50, used for new textures and as the bound that CalculateItemScale fits
	/// loaded textures into.
	/// </summary>
	internal static Vector3 DefaultScale;

	private ItemHolders currHolder;

	private ItemHolders startHolder;

	/// <summary>
	/// Target of the return tween; dropPosition becomes the local position only after that tween
	/// ends and the icon is back under originalParent.
	/// </summary>
	internal Vector3 restPosition;

	internal Vector3 dropPosition;

	internal Vector3 slotScale;

	internal Transform originalParent;

	/// <summary>
	/// Release runs the drop logic only while this is true; the end of the return tween clears it.
	/// </summary>
	internal bool isDragging;

	[SerializeField]
	public EPlaceHolder itemType;

	internal Item item;

	/// <summary>
	/// Receiver and message name for a one-shot notice sent when the return tween ends.
	/// </summary>
	internal Transform callBackObject;

	internal string callBackFunction;

	internal MarketItemTimer marketTimer;

	internal UILabel timerLabel;

	internal UITexture overlayTexture;

	public ItemHolders StartHolder
	{
		get
		{
			return this.startHolder;
		}
		set
		{
			this.startHolder = value;
		}
	}

	public ItemHolders CurrHolder
	{
		get
		{
			return this.currHolder;
		}
		set
		{
			this.currHolder = value;
		}
	}

	static ItemHandler()
	{
		ItemHandler.PressHandler = null;
		ItemHandler.DefaultScale = new Vector3(50f, 50f, 1f);
	}

	/// <summary>
	/// Both holders stay invalid until Initialize copies them from the item.
	/// </summary>
	public ItemHandler()
	{
		this.currHolder = ItemHolders.invalid;
		this.startHolder = ItemHolders.invalid;
	}

	/// <summary>
	/// Returns null if the parent has no SlotHandler, and throws if there is no parent.
	/// </summary>
	internal SlotHandler GetParentSlot()
	{
		return base.transform.parent.GetComponent<SlotHandler>();
	}

	internal bool TryDropTo(InventorySlotArgs ds)
	{
		return ds.Inventory.TryReceiveItem(this, ds.Slot);
	}

	private void OnDestroy()
	{
		this.timerLabel = null;
	}

	/// <summary>
	/// Press-down events and releases without a drag are ignored.
	/// </summary>
	private void OnPress(bool pressed)
	{
		if (!pressed && this.isDragging)
		{
			if (ItemHandler.PressHandler != null)
			{
				ItemHandler.PressHandler(null, null);
			}
			InventorySlotArgs target = this.FindDropTarget();
			// A slot whose parent is not the chosen inventory is dropped, so TryReceiveItem gets a
			// null slot rather than a slot of another inventory.
			if (target.Slot != null && target.Slot.transform.parent.GetComponent<InventoryHandler>() != target.Inventory)
			{
				target.Slot = null;
			}
			if (target.Inventory == null)
			{
				this.ReturnToRestPosition();
			}
			else
			{
				// During the tutorial only the hero inventory takes drops; any other target sends
				// the icon back.
				if (World.GetCharacter().InTutorial)
				{
					if (target.Inventory.mItemHolder != ItemHolders.hero)
					{
						this.ReturnToRestPosition();
						return;
					}
				}
				// The target's tab is switched on before the receive attempt, even when that
				// attempt then fails.
				target.Inventory.TabButtonOn();
				if (!target.Inventory.TryReceiveItem(this, target.Slot))
				{
					this.ReturnToRestPosition();
				}
			}
		}
	}

	/// <summary>
	/// Starting the return tween here makes the stored callback fire once the icon lands.
	/// </summary>
	internal void SetCallBack(Transform _callBackObject, string _callBackFunction)
	{
		this.callBackObject = _callBackObject;
		this.callBackFunction = _callBackFunction;
		this.ReturnToRestPosition();
	}

	/// <summary>
	/// NGUI calls OnEndTweenPosition on this object by name when the 0.3-second tween ends.
	/// </summary>
	private void ReturnToRestPosition()
	{
		TweenPosition tweenPosition = TweenPosition.Begin(base.gameObject, 0.3f, this.restPosition);
		tweenPosition.callWhenFinished = "OnEndTweenPosition";
		tweenPosition.eventReceiver = base.gameObject;
	}

	/// <summary>
	/// Casts a ray from the main camera through the mouse out to 100000 units and walks the hits in
	/// array order, keeping the first inventory and first slot found, and stops once both are set.
	/// </summary>
	private InventorySlotArgs FindDropTarget()
	{
		InventorySlotArgs result = new InventorySlotArgs();
		Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] array = Physics.RaycastAll(ray, 100000f);
		InventoryHandler inventoryHandler = null;
		int i = 0;
		while (i < array.Length)
		{
			// A hit tagged ignore ends the search with no inventory, even if one was found on an
			// earlier hit.
			if (array[i].collider != null && array[i].collider.gameObject.tag == "ignore")
			{
				result.Inventory = null;
				return result;
			}
			if (result.Inventory == null)
			{
				inventoryHandler = array[i].transform.GetComponent<InventoryHandler>();
				if (inventoryHandler != null)
				{
					// An inventory that rejects this item type defers to the inventories listed by
					// its root; when several accept it, the last in the list wins.
					if (inventoryHandler.ReciveEquipTypes.Contains(this.itemType))
					{
						result.Inventory = inventoryHandler;
					}
					else if (inventoryHandler.RootHolder != null && inventoryHandler.RootHolder.InventoryHandlerList != null)
					{
						int j = 0;
						while (j < inventoryHandler.RootHolder.InventoryHandlerList.Count)
						{
							if (inventoryHandler.RootHolder.InventoryHandlerList[j].ReciveEquipTypes.Contains(this.itemType))
							{
								result.Inventory = inventoryHandler.RootHolder.InventoryHandlerList[j];
							}
							j++;
						}
					}
				}
				// A root hit falls back to its first listed inventory without checking the item
				// type.
				RootInventoryHandler component = array[i].transform.GetComponent<RootInventoryHandler>();
				if (result.Inventory == null && component != null && component.InventoryHandlerList != null && component.InventoryHandlerList.Count > 0)
				{
					result.Inventory = component.InventoryHandlerList[0];
				}
			}
			if (result.Slot == null)
			{
				result.Slot = array[i].transform.GetComponent<SlotHandler>();
			}
			if (result.Inventory != null && result.Slot != null)
			{
				break;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// The icon is settled under originalParent at dropPosition, with its slot texture and no drag
	/// components, before any message below is sent.
	/// </summary>
	private void OnEndTweenPosition()
	{
		World.PlayFx("ui_click");
		base.transform.parent = this.originalParent;
		base.transform.localPosition = this.dropPosition;
		this.RebuildTexture(false);
		this.RemoveDragComponents();
		UIDragObject dobj = base.transform.GetComponent<UIDragObject>();
		ItemHandler item = base.transform.GetComponent<ItemHandler>();
		base.transform.parent.SendMessage("UpdateItemRequire", SendMessageOptions.DontRequireReceiver);
		// Merchant sends AddMerch with a bundle; hero equips at index (int)PlaceHolder - 1, so a
		// value of 3 goes to index 2, then sends AddHero; bag sends AddHero; other holders send
		// nothing.
		switch (item.CurrHolder)
		{
		case ItemHolders.merchant:
		{
			ItemBundle action = new ItemBundle();
			action.Callback = TransferKind.invalid;
			action.Handler = item;
			base.gameObject.SendMessageUpwards("AddMerch", action, SendMessageOptions.DontRequireReceiver);
			break;
		}
		case ItemHolders.hero:
			World.GetCharacter().GetInventory().PlaceItem(item.item, ItemLocation.equip, (int)item.item.PlaceHolder - 1);
			base.gameObject.SendMessageUpwards("AddHero", item, SendMessageOptions.DontRequireReceiver);
			break;
		case ItemHolders.bag:
			// This uses Unity's default RequireReceiver option, so Unity logs an error if no
			// ancestor handles AddHero.
			base.gameObject.SendMessageUpwards("AddHero", item);
			break;
		}
		if (this.callBackObject != null)
		{
			// Both fields are cleared only when a name is set; an object stored with an empty name
			// stays stored.
			if (!string.IsNullOrEmpty(this.callBackFunction))
			{
				this.callBackObject.SendMessage(this.callBackFunction, SendMessageOptions.DontRequireReceiver);
				this.callBackObject = null;
				this.callBackFunction = string.Empty;
			}
		}
		this.isDragging = false;
		SlotHandler.curDraggedItem = null;
	}

	/// <summary>
	/// Calls SkipDrag on an enclosing draggable panel, if there is one, then gives the icon a
	/// non-trigger collider so raycasts can hit it.
	/// </summary>
	internal void PrepareForDrag()
	{
		UIDragPanelContents component = base.transform.parent.GetComponent<UIDragPanelContents>();
		if (component != null && component.draggablePanel != null)
		{
			component.draggablePanel.SkipDrag();
		}
		NGUITools.AddWidgetCollider(base.gameObject).isTrigger = false;
	}

	/// <summary>
	/// The Unity null checks keep this from throwing when the component or its object is already
	/// destroyed.
	/// </summary>
	internal void RemoveDragComponents()
	{
		if (!(this == null) && !(base.transform == null))
		{
			UIDragObject component = base.transform.GetComponent<UIDragObject>();
			if (component != null)
			{
				UnityEngine.Object.DestroyImmediate(component);
			}
			UnityEngine.Object.DestroyImmediate(base.collider);
		}
	}

	/// <summary>
	/// Replaces the child UITexture with a fresh one that has the same texture name. With forDrag
	/// it gets auto pixel-perfect, z -10 and a 100x100 non-trigger collider; without it, z -1, no
	/// collider, slotScale when nonzero, a cleared global dragged item and a click sound.
	/// </summary>
	internal void RebuildTexture(bool forDrag)
	{
		// Throws if the icon has no child UITexture.
		UITexture componentInChildren = base.transform.GetComponentInChildren<UITexture>();
		string textureName = componentInChildren.TextureName;
		Transform transform = componentInChildren.transform;
		UnityEngine.Object.DestroyImmediate(componentInChildren);
		UITexture uITexture = transform.gameObject.AddComponent<UITexture>();
		uITexture.m_UseAutoPixelPerfect = forDrag;
		uITexture.transform.localPosition = ((!forDrag) ? new Vector3(0f, 0f, -1f) : new Vector3(0f, 0f, -10f));
		uITexture.TextureName = textureName;
		if (forDrag)
		{
			BoxCollider boxCollider = NGUITools.AddWidgetCollider(uITexture.gameObject);
			boxCollider.size = new Vector3(100f, 100f, 0f);
			boxCollider.isTrigger = false;
		}
		else
		{
			if (transform != null)
			{
				UnityEngine.Object.DestroyImmediate(transform.gameObject.GetComponent<BoxCollider>());
			}
			if (this.slotScale != Vector3.zero)
			{
				uITexture.transform.localScale = this.slotScale;
			}
			SlotHandler.curDraggedItem = null;
			World.PlayFx("ui_click");
		}
	}

	/// <summary>
	/// Rebinds the timer only when an overlay label exists, reusing a MarketItemTimer already on
	/// that label.
	/// </summary>
	private void OnEnable()
	{
		if (this.timerLabel != null)
		{
			this.marketTimer = this.timerLabel.gameObject.GetComponent<MarketItemTimer>();
			if (this.marketTimer == null)
			{
				this.marketTimer = this.timerLabel.gameObject.AddComponent<MarketItemTimer>();
			}
			this.marketTimer.Init(this.item, MarketItemTimer.EMarketItemTimerType.label, null, this.GetParentSlot());
		}
	}

	/// <summary>
	/// Must run while parented under a SlotHandler, since it registers itself as that slot's
	/// SlotItem and throws otherwise.
	/// </summary>
	internal void Initialize(ValueItem _item)
	{
		this.item = _item.m_item;
		UITexture uITexture = base.transform.GetComponentInChildren<UITexture>();
		if (uITexture == null)
		{
			uITexture = NGUITools.AddWidget<UITexture>(base.gameObject);
		}
		// DefaultScale holds until OnTextureLoaded rescales the icon to the loaded texture.
		uITexture.transform.localScale = ItemHandler.DefaultScale;
		this.StartHolder = this.item.PrimaryHolder;
		this.CurrHolder = this.item.SecondaryHolder;
		this.itemType = this.item.PlaceHolder;
		base.transform.parent.GetComponent<SlotHandler>().returnToSlot = false;
		base.transform.parent.GetComponent<SlotHandler>().SlotItem = this;
		uITexture.m_UseAutoPixelPerfect = true;
		// The handler is attached before TextureName is set so the load event that follows reaches
		// OnTextureLoaded.
		uITexture.m_EventTextureLoad += new EventHandler(this.OnTextureLoaded);
		uITexture.TextureName = this.item.TextureName;
		// A positive unblock or block-end time adds the overlay unless a child with the timer name
		// exists; otherwise a previous overlay is hidden.
		if (this.item.UnblockTime > 0 || this.item.BlockEndTime > 0)
		{
			Transform transform = base.transform.FindChild(ScreenOptions.ItemTimer());
			if (transform == null)
			{
				this.CreateTimerOverlay();
			}
		}
		else if (this.overlayTexture != null)
		{
			this.overlayTexture.gameObject.SetActiveRecursively(false);
		}
		SlotHandler slotHandler = this.GetParentSlot();
		if (slotHandler != null)
		{
			slotHandler.isBlocked = this.item.IsBlocked;
		}
	}

	/// <summary>
	/// Builds or reuses a 46x16 backing strip and an 18-unit black label 16 units below centre, the
	/// label at z -6 in front of the strip at z -2, then binds a MarketItemTimer to the label.
	/// </summary>
	private void CreateTimerOverlay()
	{
		if (this.timerLabel == null)
		{
			this.timerLabel = NGUITools.AddWidget<UILabel>(base.gameObject);
		}
		if (this.overlayTexture == null)
		{
			this.overlayTexture = NGUITools.AddWidget<UITexture>(base.gameObject);
		}
		this.overlayTexture.gameObject.SetActiveRecursively(true);
		this.overlayTexture.material = World.PlaceholderMaterial;
		this.overlayTexture.transform.localPosition = new Vector3(0f, -16f, -2f);
		this.overlayTexture.transform.localScale = new Vector3(46f, 16f, 1f);
		this.overlayTexture.name = ScreenOptions.ItemTimerBack();
		this.timerLabel.transform.localScale = Vector3.one * 18f;
		this.timerLabel.color = new Color(0f, 0f, 0f, 1f);
		this.timerLabel.transform.localPosition = new Vector3(0f, -16f, -6f);
		this.timerLabel.font = World.GetFontComponent();
		this.timerLabel.name = ScreenOptions.ItemTimer();
		this.marketTimer = this.timerLabel.gameObject.GetComponent<MarketItemTimer>();
		if (this.marketTimer == null)
		{
			this.marketTimer = this.timerLabel.gameObject.AddComponent<MarketItemTimer>();
		}
		this.marketTimer.Init(this.item, MarketItemTimer.EMarketItemTimerType.label, null, this.GetParentSlot());
	}

	/// <summary>
	/// Unsubscribes first so the rescale runs once per subscription, then turns off auto
	/// pixel-perfect and fits the texture to DefaultScale.
	/// </summary>
	private void OnTextureLoaded(object sender, EventArgs e)
	{
		((UITexture)sender).m_EventTextureLoad -= new EventHandler(this.OnTextureLoaded);
		((UITexture)sender).m_UseAutoPixelPerfect = false;
		((UITexture)sender).transform.localScale = ItemHandler.CalculateItemScale((UITexture)sender, ItemHandler.DefaultScale);
	}

	/// <summary>
	/// Fits a texture into 1.2 times sc_item: each axis over the limit gets limit over size, and
	/// the smaller factor scales localScale uniformly. For example, sc_item 50x50 gives a 60 limit,
	/// and a 120x80 texture gives 0.5 and 0.75, so the scale is halved. Returns zero when the
	/// texture, material or main texture is missing.
	/// </summary>
	internal static Vector3 CalculateItemScale(UITexture txt, Vector2 sc_item)
	{
		Vector2 zero = Vector2.zero;
		if (txt != null)
		{
			if (txt.material != null)
			{
				if (txt.material.mainTexture != null)
				{
					zero.x = (float)txt.material.mainTexture.width;
					zero.y = (float)txt.material.mainTexture.height;
					Vector3 vector = sc_item * 1.2f;
					Vector2 one = Vector2.one;
					if (zero.x > vector.x)
					{
						one.x = vector.x / zero.x;
					}
					if (zero.y > vector.y)
					{
						one.y = vector.y / zero.y;
					}
					return txt.transform.localScale * ((one.y >= one.x) ? one.x : one.y);
				}
			}
		}
		return zero;
	}
}
