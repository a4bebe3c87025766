/*
 * Runs one inventory slot: it keeps the blocked, busy, selected and requirement flags and
 * recolours statusSprite whenever they change. It turns clicks into selection or a double-click
 * message, and turns press-and-hold into dragging its ItemHandler. OnPress arms a hold and records
 * its time and position, and OnDrag zeroes the hold time once movement passes 20 units. Update
 * starts StartDrag after DragTouchTime and then makes the item follow the pointer each frame.
 * Static fields share the dragged item, the selected slot and a consumable's clone across all
 * slots, and ancestors hear about changes through SendMessageUpwards and broadcasts.
 */
using System;
using UnityEngine;

public class SlotHandler : MonoBehaviour
{
    /// <summary>
    /// Every setter below recolours the status sprite through SetSlotStatusSprite, so flag changes
    /// show at once.
    /// </summary>
    public bool IsBusy
    {
        get
        {
            return this.isBusy;
        }
        set
        {
            this.isBusy = value;
            this.SetSlotStatusSprite();
        }
    }

    public bool isBlocked
    {
        get
        {
            return this.isblocked;
        }
        set
        {
            this.isblocked = value;
            this.SetSlotStatusSprite();
        }
    }

    /// <summary>
    /// Setting the item recomputes whether the character meets its requirement.
    /// </summary>
    internal ItemHandler SlotItem
    {
        get
        {
            return this.itemHandler;
        }
        set
        {
            this.itemHandler = value;
            this.UpdateItemRequire();
        }
    }

    /// <summary>
    /// The requirement counts as unmet only when the equip state is req_level. An empty slot, or a
    /// handler with no item, counts as met.
    /// </summary>
    internal void UpdateItemRequire()
    {
        if (this.itemHandler != null && this.itemHandler.item != null)
        {
            EEquipState eequipState = World.Instance.Character.GetEquipState(this.itemHandler.item);
            this.itemEnabled = (eequipState != EEquipState.req_level);
        }
        else
        {
            this.itemEnabled = true;
        }
        this.SetSlotStatusSprite();
    }

    internal bool IsRequirementMet
    {
        get
        {
            return this.itemEnabled;
        }
        set
        {
            // Recolours only on an actual change.
            if (this.itemEnabled != value)
            {
                this.itemEnabled = value;
                this.SetSlotStatusSprite();
            }
        }
    }

    internal bool IsSelected
    {
        get
        {
            return this.selected;
        }
        set
        {
            if (this.selected != value)
            {
                this.selected = value;
                if (this.SlotSprite != null && this.isHeroSlot)
                {
                    Color color = this.SlotSprite.color;
                    // A hero slot hides its slot sprite (alpha 0) while selected and shows it
                    // fully (alpha 1) otherwise.
                    color.a = ((!this.selected) ? 1 : 0);
                    this.SlotSprite.color = color;
                }
                this.SetSlotStatusSprite();
            }
        }
    }

    private void Start()
    {
        this.lastClickTime = Time.realtimeSinceStartup;
        // Fills in references left unassigned from the slot's children. When the parent holds a
        // UIGrid, that parent becomes the group root, which OnClick uses to deselect sibling
        // slots.
        if (this.itemHandler == null)
        {
            this.itemHandler = base.gameObject.GetComponentInChildren<ItemHandler>();
        }
        if (this.statusSprite == null)
        {
            this.statusSprite = base.gameObject.GetComponentInChildren<UISprite>();
        }
        if (this.SlotGroupRoot == null && base.transform.parent != null && base.transform.parent.GetComponent<UIGrid>() != null)
        {
            this.SlotGroupRoot = base.transform.parent;
        }
        this.UpdateItemRequire();
    }

    private void OnPress(bool pressed)
    {
        // A slot with isCaptured off ignores presses, so it never arms a drag.
        if (!this.isCaptured)
        {
            return;
        }
        this.isDrag = pressed;
        if (pressed)
        {
            // Another item is already being dragged, so this press does not arm a second drag.
            if (SlotHandler.curDraggedItem != null)
            {
                this.isDrag = false;
                return;
            }
            // The press time feeds the hold check in Update. The position lets Update tell a
            // scroll, where the slot itself moves, from a hold.
            this.startTouchTime = Time.time;
            this.startTouchPosition = base.transform.position;
            this.deltaTouchPosition = Vector2.zero;
        }
        else
        {
            this.startTouchTime = 0f;
            if (this.itemHandler != null && this.itemHandler.isDragging)
            {
                // A release during a drag is forwarded as OnPress(false) to the item's object.
                this.itemHandler.gameObject.SendMessage("OnPress", false);
            }
            UIDragPanelContents component = base.transform.GetComponent<UIDragPanelContents>();
            if (component != null)
            {
                // Turns panel dragging back on, which OnDrag switched off while an item was being
                // dragged.
                component.sendDragToPanel = true;
            }
        }
    }

    /// <summary>
    /// Runs on every slot through the CheckSelected broadcast from OnClick, and deselects every
    /// slot except the shared selectedSlot.
    /// </summary>
    private void CheckSelected()
    {
        if (this.selected && SlotHandler.selectedSlot != this)
        {
            this.IsSelected = false;
        }
    }

    internal void ClearSelected()
    {
        if (SlotHandler.selectedSlot != null)
        {
            SlotHandler.selectedSlot.IsSelected = false;
            SlotHandler.selectedSlot = null;
        }
    }

    private void Update()
    {
        if (this.itemHandler != null && this.itemHandler.item != null)
        {
            // Polls the item about once per second while blocked: blockedCurrTime gathers
            // deltaTime until it passes 1. When the item is no longer blocked, the slot unblocks
            // and destroys the lock image child found by name.
            if (this.isBlocked)
            {
                if ((double)this.blockedCurrTime > 1.0)
                {
                    this.blockedCurrTime = 0f;
                    if (!this.itemHandler.item.IsBlocked)
                    {
                        this.isBlocked = false;
                        Transform transform = this.SlotItem.gameObject.transform.FindChild(ScreenOptions.Str_lock_img());
                        if (transform != null)
                        {
                            UnityEngine.Object.Destroy(transform.gameObject);
                        }
                    }
                }
                else
                {
                    this.blockedCurrTime += Time.deltaTime;
                }
            }
        }
        else if (this.isBlocked)
        {
            // A slot without an item cannot stay blocked.
            this.isBlocked = false;
            this.SetSlotStatusSprite();
        }
        if (!this.isDrag)
        {
            return;
        }
        // Only the slot whose own item is the shared dragged item keeps handling the drag.
        if (SlotHandler.curDraggedItem != null && SlotHandler.curDraggedItem != this.itemHandler)
        {
            return;
        }
        // The hold must last DragTouchTime, 0.05 seconds by default, before a drag starts.
        if (this.itemHandler != null && Time.time - this.startTouchTime >= this.DragTouchTime)
        {
            // If the slot's world position moved more than 0.08 since the press, for example
            // because the panel scrolled, the hold is dropped.
            if ((this.startTouchPosition - base.transform.position).magnitude > 0.08f)
            {
                this.startTouchTime = 0f;
                this.isDrag = false;
                return;
            }
            this.ClearSelected();
            if (this.isBlocked)
            {
                return;
            }
            // Claims the shared drag before StartDrag, so other slots return early at the check
            // above.
            SlotHandler.curDraggedItem = this.itemHandler;
            if (!this.itemHandler.isDragging)
            {
                this.itemHandler.gameObject.transform.parent.BroadcastMessage("ClearSelected");
                if (this.isBlocked)
                {
                    return;
                }
                if (this.isCaptured)
                {
                    this.StartDrag();
                }
                else
                {
                    return;
                }
            }
            // Converts the pointer to UI local space. The origin moves from the bottom-left corner
            // to the screen centre, z is set to -5 and the result is scaled by UIRoot.coeff. On a
            // 1024 by 768 screen, pointer (612, 384) becomes (100, 0, -5) before scaling.
            Vector3 position = Input.mousePosition;
            position.x -= (float)Screen.width * 0.5f;
            position.y -= (float)Screen.height * 0.5f;
            position.z = -5f;
            position *= UIRoot.coeff;
            this.itemHandler.transform.localPosition = position;
        }
    }

    internal void Reset()
    {
    }

    private void StartDrag()
    {
        // An empty slot or a blocked slot never starts a drag.
        if (this.itemHandler == null || this.itemHandler.item == null)
        {
            return;
        }
        if (this.isBlocked)
        {
            return;
        }
        World.PlayFx("ui_shmotka");
        if (SlotHandler.itemUsedHandler != null)
        {
            // Invokes the shared handler with null sender and arguments.
            SlotHandler.itemUsedHandler(null, null);
        }
        bool flag = InventoryHandler.IsConsumable(this.itemHandler.item);
        World.GetUiRootObject().BroadcastMessage("ShowItemDescription", this.itemHandler, SendMessageOptions.DontRequireReceiver);
        // For a consumable in a cloning slot, a copy keeps the same holders and item and takes the
        // original's parent, scale and position. The copy therefore stays in the slot while the
        // original is dragged, and returnToSlot becomes false below.
        if (flag && this.isClone)
        {
            SlotHandler.clonedItemObject = (GameObject)UnityEngine.Object.Instantiate(this.itemHandler.gameObject);
            SlotHandler.clonedItemObject.name = this.itemHandler.gameObject.name;
            ItemHandler component = SlotHandler.clonedItemObject.GetComponent<ItemHandler>();
            component.isDragging = false;
            component.StartHolder = this.itemHandler.StartHolder;
            component.CurrHolder = this.itemHandler.CurrHolder;
            component.item = this.itemHandler.item;
            SlotHandler.clonedItemObject.transform.parent = this.itemHandler.transform.parent;
            SlotHandler.clonedItemObject.transform.localScale = this.itemHandler.transform.localScale;
            SlotHandler.clonedItemObject.transform.localPosition = this.itemHandler.transform.localPosition;
        }
        this.itemHandler.PrepareForDrag();
        // Stores the drop position and original parent before reparenting, so the item can be put
        // back.
        this.itemHandler.dropPosition = this.itemHandler.transform.localPosition;
        this.itemHandler.originalParent = this.itemHandler.transform.parent;
        if (this.itemHandler.originalParent == null && World.UseDebugLog)
        {
            Debug.Log("<<<<<<<<<<<<  mItem.mOldParent == null");
        }
        // Saves the scale of the child UITexture before the item moves under the UI anchor at unit
        // scale. This call needs such a child to exist.
        this.itemHandler.slotScale = this.itemHandler.transform.GetComponentInChildren<UITexture>().transform.localScale;
        this.itemHandler.transform.parent = World.Instance.m_UIAnchor.transform;
        this.itemHandler.transform.localScale = Vector3.one;
        this.itemHandler.isDragging = true;
        Vector3 position = Input.mousePosition;
        position.x -= (float)Screen.width * 0.5f;
        position.y -= (float)Screen.height * 0.5f;
        position.z = -5f;
        position *= UIRoot.coeff;
        this.itemHandler.restPosition = position;
        this.itemHandler.transform.localPosition = position;
        this.itemHandler.RebuildTexture(true);
        // Treats the requirement as met for the duration of the drag, so the slot shows no
        // requirement tint.
        this.itemEnabled = true;
        this.SetSlotStatusSprite();
        // Only a consumable dragged from a cloning slot gets false. Every other drag gets true.
        this.returnToSlot = (!flag || !this.isClone);
        if (World.UseDebugLog)
        {
            Debug.LogError(string.Concat(new object[]
            {
                " ",
                this.itemHandler.StartHolder,
                " ",
                this.itemHandler.CurrHolder,
                " ",
                this.itemHandler.item.Uid,
                " ",
                this.itemHandler.item.Cost
            }));
        }
        // Tells ancestors which side lost the item: hero or none sends PopHero, and merchant sends
        // PopMerch.
        if (this.itemHandler.CurrHolder == ItemHolders.hero || this.itemHandler.CurrHolder == ItemHolders.none)
        {
            base.gameObject.SendMessageUpwards("PopHero", this.itemHandler, SendMessageOptions.DontRequireReceiver);
        }
        if (this.itemHandler.CurrHolder == ItemHolders.merchant)
        {
            base.gameObject.SendMessageUpwards("PopMerch", this.itemHandler, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        this.deltaTouchPosition += delta;
        // Once total movement passes 20 units with nothing dragged, the press time is zeroed. The
        // hold-time test in Update then passes at once, leaving the 0.08 position test to decide.
        if (SlotHandler.curDraggedItem == null && this.deltaTouchPosition.magnitude > 20f)
        {
            this.startTouchTime = 0f;
        }
        if (SlotHandler.curDraggedItem != null)
        {
            UIDragPanelContents component = base.transform.GetComponent<UIDragPanelContents>();
            if (component != null)
            {
                // While any item is being dragged, drag events from this slot no longer go to the
                // scrolling panel.
                component.sendDragToPanel = false;
            }
        }
    }

    private void OnClick()
    {
        if (this.isDblClick)
        {
            // A second click within 1 second of real time is a double click. It clears the clone
            // reference and sends OnItemDblclick upward with the InventoryHandler found on the
            // parent or grandparent. A second click after that window falls through as a single
            // click and restarts the timer.
            if (this.lastClickTime + 1f > Time.realtimeSinceStartup)
            {
                this.isDblClick = false;
                if (this.itemHandler == null || this.itemHandler.item == null)
                {
                    return;
                }
                if (base.transform.parent != null)
                {
                    SlotHandler.clonedItemObject = null;
                    InventoryHandler inventoryHandler = base.transform.parent.GetComponent<InventoryHandler>();
                    if (inventoryHandler == null)
                    {
                        inventoryHandler = base.transform.parent.parent.GetComponent<InventoryHandler>();
                    }
                    if (inventoryHandler != null)
                    {
                        SlotInventoryArgs eventData = new SlotInventoryArgs
                        {
                            Inventory = inventoryHandler,
                            Slot = this
                        };
                        base.gameObject.SendMessageUpwards("OnItemDblclick", eventData, SendMessageOptions.DontRequireReceiver);
                    }
                }
                return;
            }
        }
        else
        {
            this.isDblClick = true;
        }
        this.lastClickTime = Time.realtimeSinceStartup;
        // A single click selects only an unselected slot whose item is not being dragged. It first
        // deselects every slot under the group root, then broadcasts CheckSelected so slots
        // elsewhere drop their selection, and then shows this item's description.
        if (!this.selected && this.itemHandler != null && !this.itemHandler.isDragging)
        {
            if (this.SlotGroupRoot != null)
            {
                SlotHandler[] componentsInChildren = this.SlotGroupRoot.GetComponentsInChildren<SlotHandler>();
                for (int i = 0; i < componentsInChildren.Length; i++)
                {
                    componentsInChildren[i].IsSelected = false;
                }
            }
            this.IsSelected = true;
            SlotHandler.selectedSlot = this;
            World.GetUiRootObject().BroadcastMessage("CheckSelected");
            World.GetUiRootObject().BroadcastMessage("ShowItemDescription", this.itemHandler, SendMessageOptions.DontRequireReceiver);
        }
        // Clicking an empty slot that is not expanded asks ancestors to expand.
        if (this.itemHandler == null && !this.isExpanded)
        {
            base.gameObject.SendMessageUpwards("OnExpandClick", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Checks run in order of priority: blocked (gray, or yellow when selected), then busy (dark
    /// red), then selected and met (yellow), then selected but unmet, then unmet (red). Otherwise
    /// the sprite becomes transparent, but only for an expanded slot; a slot that is not expanded
    /// keeps its current colour.
    /// </summary>
    private void SetSlotStatusSprite()
    {
        if (this.statusSprite == null)
        {
            return;
        }
        if (this.isblocked)
        {
            this.statusSprite.color = ((!this.selected) ? Color.gray : Color.yellow);
        }
        else if (this.isBusy)
        {
            this.statusSprite.color = new Color(0.6f, 0f, 0f, 1f);
        }
        else if (this.selected && this.itemEnabled)
        {
            this.statusSprite.color = Color.yellow;
        }
        else if (!this.itemEnabled && this.selected)
        {
            this.statusSprite.color = new Color(1f, 2.3831775f, 0f);
        }
        else if (!this.itemEnabled)
        {
            this.statusSprite.color = Color.red;
        }
        else
        {
            if (!this.isExpanded)
            {
                return;
            }
            this.statusSprite.color = new Color(0f, 0f, 0f, 0f);
        }
    }

    private const float maxOutTime = 1f;

    private float blockedCurrTime;

    /// <summary>
    /// The item being dragged, shared by all slots; null when no drag is under way.
    /// </summary>
    public static ItemHandler curDraggedItem = null;

    internal static EventHandler itemUsedHandler;

    /// <summary>
    /// Copy left behind by StartDrag for a consumable; set to null on a double click.
    /// </summary>
    internal static GameObject clonedItemObject;

    private bool selected;

    private bool itemEnabled = true;

    private bool isDblClick;

    /// <summary>
    /// Real time of the last click, which sets the 1 second double-click window.
    /// </summary>
    private float lastClickTime;

    public UISprite statusSprite;

    public UISprite SlotSprite;

    [SerializeField]
    public Transform SlotGroupRoot;

    [SerializeField]
    public bool isCaptured = true;

    private bool isblocked;

    private bool isBusy;

    public float DragTouchTime = 0.05f;

    private bool isDrag;

    private float startTouchTime;

    private ItemHandler itemHandler;

    internal static SlotHandler selectedSlot;

    public bool isExpanded = true;

    public bool isClone = true;

    public bool isHeroSlot;

    private Vector3 startTouchPosition = Vector3.zero;

    /// <summary>
    /// Set by StartDrag: false only when a consumable clone stays in the slot.
    /// </summary>
    internal bool returnToSlot = true;

    /// <summary>
    /// Movement gathered from OnDrag since the last press, measured against the 20 unit limit.
    /// </summary>
    private Vector2 deltaTouchPosition = Vector2.zero;
}
