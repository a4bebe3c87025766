/*
 * Runs the alchemy cauldron screen: it shows the hero's bag items in two panels, lists known
 * recipes, and turns items dropped into the cauldron slots into a server cook request. Awake
 * requests the recipe list, fills both bag panels, marks which of their slots are usable, and sets
 * up the magic books. A boil goes OnBoilClick → OnGetBoilResult → StartBoilAnimation →
 * OnBoilFinish → OnEndCreateNewEllement, then ends in OnEndLoose, or in OnEndWin and
 * ShowWinDialog. The fields currentItem, error, keyIngridient and isRecipeNewTry are set from the
 * server reply and read by the later animation callbacks. The Boil button and colliderLock stay
 * locked from the request until one of those endings unlocks them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIAlchemyCauldHandler : BaseScreenHandler
{
    /// <summary>
    /// Recipe-area windows switched by index in OnTabClick; index 0 is the one re-enabled to
    /// refresh its children.
    /// </summary>
    public Transform[] ReceptsWindows;

    public Transform[] InventoryWindows;

    /// <summary>
    /// Index 0 is selected when a boil yields an ingredient or essence, index 1 when it yields a
    /// discount item.
    /// </summary>
    public UITabButton[] tabButtonsInventory;

    /// <summary>
    /// Widgets filled in dictionary enumeration order by RefreshRecepts.
    /// </summary>
    public ReceptHandler[] Recepts;

    public Transform ButtonPrev;

    public Transform ButtonNext;

    /// <summary>
    /// Holds the UIDraggablePanel for paging recipes; its CurrentScreen starts at 0 and goes down
    /// to -13 as the user pages forward.
    /// </summary>
    public Transform ReceptsTransform;

    /// <summary>
    /// Panel for bag items with the ingredient or essence placeholder.
    /// </summary>
    public InventoryHandler heroInventoryIng;

    /// <summary>
    /// Panel for bag items with the discounts placeholder.
    /// </summary>
    public InventoryHandler heroInventoryDis;

    /// <summary>
    /// Cauldron slots; every ItemHandler under it is sent to the server and consumed on a boil.
    /// </summary>
    public InventoryHandler slotInventory;

    public RootInventoryHandler rootInventory;

    /// <summary>
    /// Keyed by result key, a space, then the raw ingredient string, e.g. "x a b", so the same
    /// result from different ingredient strings gives separate entries.
    /// </summary>
    public Dictionary<string, Recept> recepts = new Dictionary<string, Recept>();

    public Transform MagicPanel;

    public BubbleHandler bubbles;

    public Transform newEllement;

    public UISprite newEllementSprite;

    private ActiveAnimation mPlayingAnimationStatic;

    public MagicBookHandler[] MagicBooks;

    /// <summary>
    /// isTrigger is false from the boil request until the boil ends, and set back to true by every
    /// path that re-enables the Boil button.
    /// </summary>
    public BoxCollider colliderLock;

    public Transform BoilButton;

    /// <summary>
    /// Reset by OnBoilClick and set once the server reply arrives.
    /// </summary>
    private bool isSlotHandlerFiniched;

    /// <summary>
    /// Reset by OnBoilClick and set in OnBoilFinish.
    /// </summary>
    private bool isBoilClipFinished;

    /// <summary>
    /// Item built from the server's result; null after a boil means nothing was produced, which
    /// OnEndCreateNewEllement treats as a loss.
    /// </summary>
    private Item currentItem;

    /// <summary>
    /// When true, ShowWinDialog appends an extra new-recipe line to its caption.
    /// </summary>
    private bool isRecipeNewTry;

    /// <summary>
    /// Set once a cook request is sent, so OnDestroy asks the server for the player's items.
    /// </summary>
    private bool isExceptBuyRecept;

    /// <summary>
    /// True only for error 12010; it picks the sprite in OnBoilFinish and the dialog in OnEndLoose.
    /// </summary>
    private bool error;

    /// <summary>
    /// Sprite name sent with error 12010; when not empty it replaces the result sprite in
    /// OnBoilFinish.
    /// </summary>
    private string keyIngridient = string.Empty;

    private int titleIngridientIndex;

    /// <summary>
    /// Compared with the number of known recipes by HasAllRecipes and OnTabClick.
    /// </summary>
    public static int recipe_total_count = 14;

    /// <summary>
    /// The one description popup open at a time; ShowItemDescription destroys it before opening
    /// another.
    /// </summary>
    private Transform itemDescription;

    private void OnExpandClick()
    {
        // Switches to the tower screen with an empty state.
        World.GoToScreenWithData(EScreenID.tower, new ScreenState());
        return;
    }

    private void Awake()
    {
        this.mPlayingAnimationStatic = base.transform.GetComponent(typeof(ActiveAnimation)) as ActiveAnimation;
        // Paging starts at screen 0, so Prev starts dimmed.
        this.SetButtonEnabled(this.ButtonPrev, false);
        this.OnTabClick(0);
        UIDraggablePanel.mCurrentScreen = 0;
        Packet _oPacket = new RecipesPacket();
        // The recipe list arrives through OnGetRecipes; InitMagicBooks below reads recepts as it
        // is when it runs.
        ServerHandler.QueuePacketWithCallback(_oPacket, new EventHandler(this.OnGetRecipes));
        this.InitMagicBooks();
        this.FillHeroInventories();
        // Slot states are set after FillHeroInventories, and each call uses its own placeholder
        // filter so the busy count matches the items in that panel.
        this.InitInventorySlots(this.heroInventoryIng.transform, ItemHolders.bag, HeroBagFiltr.bag);
        this.InitInventorySlots(this.heroInventoryDis.transform, ItemHolders.bag, HeroBagFiltr.magic);
        this.OnTabInvClick(0);
        return;
    }

    private void InitInventorySlots(Transform trans, ItemHolders fltr, HeroBagFiltr bagFiltr)
    {
        // Slot i is usable when i < maxSlots. Among those, i < busy + free is opened as an
        // expanded slot and the rest are marked busy; e.g. maxSlots 10, busy 3, free 5 opens slots
        // 0–7, marks 8–9 busy, and locks every slot from 10 on.
        int maxSlots = World.GetCharacter().GetBagCapacity(fltr);
        bool activ = trans.gameObject.active;
        if (!activ)
        {
            // GetComponentsInChildren without includeInactive skips inactive objects, so the panel
            // is activated for the scan and restored at the end.
            trans.gameObject.SetActiveRecursively(true);
        }
        SlotHandler[] slots = trans.GetComponentsInChildren<SlotHandler>();
        int expandSlotsCount = World.GetCharacter().GetInventory().CountFreeSlots(bagFiltr);
        int busySlotsCount = 0;
        switch (bagFiltr)
        {
            case HeroBagFiltr.bag:
            {
                busySlotsCount = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder>
                {
                    EPlaceHolder.ingredient,
                    EPlaceHolder.essence
                })
                .Count;
                break;
            }
            case HeroBagFiltr.magic:
            {
                busySlotsCount = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder>
                {
                    EPlaceHolder.discounts
                })
                .Count;
                break;
            }
        }
        UIFont font = World.GetFontComponent();
        for (int i = 0; i < (int)slots.Length; i++)
        {
            if (i < maxSlots)
            {
                if (i >= busySlotsCount + expandSlotsCount)
                {
                    slots[i].statusSprite.spriteName = "sl_white";
                    slots[i].IsBusy = true;
                }
                else
                {
                    UILabel textLabel = slots[i].transform.GetComponentInChildren<UILabel>();
                    if ((UnityEngine.Object)textLabel == (UnityEngine.Object)null)
                    {
                        // A usable slot with no label is skipped and never gets isExpanded set.
                        continue;
                    }
                    // Keeps only a label named like the item timer; any other label is removed.
                    if (((UnityEngine.Object)textLabel).name != ScreenOptions.ItemTimer())
                    {
                        UnityEngine.Object.Destroy(textLabel.gameObject);
                    }
                    slots[i].isExpanded = true;
                    slots[i].statusSprite.spriteName = "sl_white";
                    slots[i].statusSprite.color = new UnityEngine.Color(0f, 0f, 0f, 0f);
                }
            }
            else
            {
                slots[i].isExpanded = false;
                if ((UnityEngine.Object)slots[i].SlotSprite != (UnityEngine.Object)null)
                {
                    slots[i].SlotSprite.color = UnityEngine.Color.white;
                }
                slots[i].statusSprite.color = UnityEngine.Color.gray;
                // Each locked slot gets a new label showing locale text 824.
                UILabel lbl = NGUITools.AddWidget<UILabel>(slots[i].gameObject);
                lbl.font = font;
                lbl.transform.localPosition = new UnityEngine.Vector3(0f, 0f, -1f);
                lbl.transform.localScale = new UnityEngine.Vector3(14f, 14f, 1f);
                lbl.LocaleID = 824;
                lbl.lineWidth = 55;
            }
        }
        if (activ != trans.gameObject.active)
        {
            trans.gameObject.SetActiveRecursively(activ);
        }
        return;
    }

    internal bool HasAllRecipes()
    {
        // Uses >=, so a recipe count above the total also counts as having them all.
        return this.recepts.Count >= GUIAlchemyCauldHandler.recipe_total_count;
    }

    private void SetBoilButtonEnabled(bool _enable)
    {
        // Without a Boil button this does nothing.
        if ((UnityEngine.Object)this.BoilButton == (UnityEngine.Object)null)
        {
            return;
        }
        this.BoilButton.GetComponent<UIButtonColored>()._isEnable = _enable;
        return;
    }

    private void InitMagicBooks()
    {
        int userMagicLevel = World.GetCharacter().GetMagicBook();
        MagicBooksPrice magicBookGlobalData = null;
        // Prices are loaded only while the level is below 3; at 3 or above every book gets price
        // 0.
        if (userMagicLevel < 3)
        {
            magicBookGlobalData = (PriceRegistry.GetPrice(ConfigKey.magic_books) as MagicBooksPrice);
        }
        int i = 0;
        while (i < (int)this.MagicBooks.Length)
        {
            int price = 0;
            // A book whose Index is at or below the hero's level is shown disabled at price 0; a
            // higher one is enabled and priced by cost[position + 1]. E.g. at level 1 the book at
            // position 1 with Index 2 gets cost[2].
            if (this.MagicBooks[i].Index <= userMagicLevel)
            {
                this.MagicBooks[i].isEnable = false;
            }
            else
            {
                this.MagicBooks[i].isEnable = true;
                if (magicBookGlobalData != null && magicBookGlobalData.cost.ContainsKey(i + 1))
                {
                    price = magicBookGlobalData.cost[i + 1];
                }
            }
            this.MagicBooks[i].cauldronHandler = this;
            this.MagicBooks[i].InitBook(price);
            i++;
        }
        // When every recipe is known, all books are set up again disabled at price 0, overriding
        // the pass above.
        if (this.HasAllRecipes())
        {
            for (i = 0; i < (int)this.MagicBooks.Length; i++)
            {
                this.MagicBooks[i].isEnable = false;
                this.MagicBooks[i].cauldronHandler = this;
                this.MagicBooks[i].InitBook(0);
            }
        }
        return;
    }

    internal void OnBuyMagicBook(object sender)
    {
        // Unity's overloaded == is true for a destroyed component, so a reply that arrives after
        // the screen closes is dropped.
        if ((UnityEngine.Object)this == (UnityEngine.Object)null)
        {
            return;
        }
        // Passes sender on as the recipe list, so it must have the same ArrayList shape
        // OnGetRecipes expects.
        this.OnGetRecipes(sender, null);
        this.InitMagicBooks();
        return;
    }

    private void OnGetRecipes(object sender, EventArgs e)
    {
        // Server callback for RecipesPacket; exits if the screen is already destroyed or no list
        // came back.
        if ((UnityEngine.Object)this == (UnityEngine.Object)null)
        {
            return;
        }
        if (sender == null)
        {
            return;
        }
        ArrayList array = (ArrayList)sender;
        IEnumerator enumerator = array.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Dictionary<string, object> _dicEll = (Dictionary<string, object>)enumerator.Current;
                // Entries without a "recipe" dictionary are skipped; AddRecipe's result is ignored
                // here.
                if (!_dicEll.ContainsKey("recipe"))
                {
                    continue;
                }
                this.AddRecipe((Dictionary<string, object>)_dicEll["recipe"]);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.RefreshRecepts();
        return;
    }

    private bool AddRecipe(Dictionary<string, object> dicEll)
    {
        string ingridients = string.Empty;
        if (dicEll.ContainsKey("ingredients"))
        {
            ingridients = dicEll["ingredients"].ToString();
        }
        // Splits on single spaces, so "a b c" gives three ingredients and a fourth empty one;
        // tokens after the fourth are dropped from the Recept but stay in the key. A missing
        // "ingredients" gives one empty token.
        string[] _arr = ingridients.Trim().Split(new char[]
        {
            ' '
        });
        if ((int)_arr.Length == 0)
        {
            return false;
        }
        string _ing1 = (int)_arr.Length > 0 ? _arr[0] : string.Empty;
        string _ing2 = (int)_arr.Length > 1 ? _arr[1] : string.Empty;
        string _ing3 = (int)_arr.Length > 2 ? _arr[2] : string.Empty;
        string _ing4 = (int)_arr.Length > 3 ? _arr[3] : string.Empty;
        string resultKey = string.Empty;
        if (dicEll.ContainsKey("result_key"))
        {
            resultKey = dicEll["result_key"].ToString();
        }
        string key = string.Concat(new string[]
        {
            resultKey,
            " ",
            ingridients
        });
        // A recipe without a result key, or with a key already stored, is not added and returns
        // false.
        if (resultKey != string.Empty && !this.recepts.ContainsKey(key))
        {
            this.recepts.Add(key, new Recept(_ing1, _ing2, _ing3, _ing4, resultKey, true));
            if (dicEll.ContainsKey("is_default"))
            {
                if (World.UseDebugLog)
                {
                    UnityEngine.Debug.Log("------------------ is_default");
                }
                // A default recipe is still stored but returns false, so it never counts as newly
                // learned.
                if ((bool)dicEll["is_default"])
                {
                    if (World.UseDebugLog)
                    {
                        UnityEngine.Debug.Log("------------------ is_default=true");
                    }
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    private void OnEndDragStep(string action)
    {
        // Only the "end" drag step updates the arrows.
        if (action != "end")
        {
            return;
        }
        int _currentScreen = this.ReceptsTransform.GetComponent<UIDraggablePanel>().CurrentScreen;
        // Dims Prev on the first screen (0) and Next on the last (-13).
        this.SetButtonEnabled(this.ButtonPrev, _currentScreen != 0);
        this.SetButtonEnabled(this.ButtonNext, _currentScreen != -13);
        return;
    }

    private void SetButtonEnabled(Transform btn, bool _enable)
    {
        // Only the tint changes: alpha 0.5 when disabled, white when enabled. OnPrevClick and
        // OnNextClick do their own bounds checks.
        btn.GetComponent<UIButton>().tweenTarget.GetComponent<UISprite>().color = (!_enable) ? new UnityEngine.Color(1f, 1f, 1f, 0.5f) : UnityEngine.Color.white;
        return;
    }

    protected override void Start()
    {
        // Paired with the unsubscribe in OnDestroy so market purchases rebuild the bag panels.
        MarketBuyHandler.m_UpdateEvnts += new EventHandler(this.OnMarketUpdated);
        base.Start();
        World.GetCharacter().AddMagicBookChanged(new IntCallback(this.OnMagicLevelChanged));
        return;
    }

    private void OnMagicLevelChanged(int level)
    {
        this.InitMagicBooks();
        return;
    }

    private void FillHeroInventories()
    {
        // Builds ValueItems from the bag's ingredient and essence items, copying SecondaryHolder
        // as current and PrimaryHolder as start; null entries are skipped.
        List<Item> list = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder>
        {
            EPlaceHolder.ingredient,
            EPlaceHolder.essence
        });
        List<ValueItem> ingList = new List<ValueItem>();
        for (int i = 0; i < list.Count; i++)
        {
            Item itItem = list[i];
            if (itItem == null)
            {
                continue;
            }
            ValueItem valueItem = new ValueItem();
            valueItem.m_CurrentHolder = itItem.SecondaryHolder;
            valueItem.m_StartHolder = itItem.PrimaryHolder;
            valueItem.m_item = itItem;
            ingList.Add(valueItem);
        }
        ItemInventory.FillSlots(this.heroInventoryIng.transform, ingList);
        // Same again for discount items, into the second panel.
        list = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder>
        {
            EPlaceHolder.discounts
        });
        ingList = new List<ValueItem>();
        for (int j = 0; j < list.Count; j++)
        {
            Item itItem2 = list[j];
            if (itItem2 == null)
            {
                continue;
            }
            ValueItem valueItem2 = new ValueItem();
            valueItem2.m_CurrentHolder = itItem2.SecondaryHolder;
            valueItem2.m_StartHolder = itItem2.PrimaryHolder;
            valueItem2.m_item = itItem2;
            ingList.Add(valueItem2);
        }
        ItemInventory.FillSlots(this.heroInventoryDis.transform, ingList);
        return;
    }

    private void OnTabClick(int id)
    {
        NGUITools.SetActiveTransform(this.ReceptsWindows, id);
        if (id == 0)
        {
            // Turning the window off and on again makes its children run OnDisable and OnEnable
            // again.
            this.ReceptsWindows[0].gameObject.SetActiveRecursively(false);
            this.ReceptsWindows[0].gameObject.SetActiveRecursively(true);
        }
        else
        {
            // Needs an exact count match and a hero level below 3, then disables every book at
            // price 0.
            if (GUIAlchemyCauldHandler.recipe_total_count == this.recepts.Count && World.GetCharacter().GetMagicBook() < 3)
            {
                for (int i = 0; i < (int)this.MagicBooks.Length; i++)
                {
                    int price = 0;
                    this.MagicBooks[i].isEnable = false;
                    this.MagicBooks[i].cauldronHandler = this;
                    this.MagicBooks[i].InitBook(price);
                }
            }
        }
        return;
    }

    private void OnTabInvClick(int id)
    {
        NGUITools.SetActiveTransform(this.InventoryWindows, id);
        return;
    }

    private void OnPrevClick()
    {
        int _currentScreen = this.ReceptsTransform.GetComponent<UIDraggablePanel>().CurrentScreen;
        // Screens count down from 0, so Prev moves toward 0 and stops there.
        if (_currentScreen < 0)
        {
            this.ReceptsTransform.GetComponent<UIDraggablePanel>().SetCurrentScreen(++_currentScreen);
        }
        return;
    }

    private void OnNextClick()
    {
        int _currentScreen = this.ReceptsTransform.GetComponent<UIDraggablePanel>().CurrentScreen;
        // Next moves down one screen and stops at -13.
        if (_currentScreen > -13)
        {
            this.ReceptsTransform.GetComponent<UIDraggablePanel>().SetCurrentScreen(--_currentScreen);
        }
        return;
    }

    private void OnBoilClick()
    {
        this.isSlotHandlerFiniched = false;
        this.isBoilClipFinished = false;
        this.isRecipeNewTry = false;
        this.currentItem = null;
        string gameItems = string.Empty;
        ItemHandler[] items = this.slotInventory.GetComponentsInChildren<ItemHandler>();
        if ((int)items.Length == 0)
        {
            // With an empty cauldron a notice dialog is shown and nothing is sent.
            WrapWndParams prms = new WrapWndParams(1637);
            prms.Buttons = new ArrayList
            {
                EButton.Back
            };
            prms.Message = Locale.GetText(1636);
            prms.Caption = Locale.GetText(1637);
            prms.IconName = "ib_notice";
            prms.sound = EDialogSound.ui_negative;
            Dlg.ShowDialogWindowNGUI(prms);
            return;
        }
        int i = 0;
        while (i < (int)items.Length)
        {
            // Joins the slot item uids with ";", e.g. uids 5, 9 and 12 give "5;9;12".
            gameItems = gameItems + (i > 0 ? ";" : string.Empty) + items[i].item.Uid;
            i++;
        }
        if (gameItems != string.Empty)
        {
            // The button and collider stay locked until an ending or a non-12010 error unlocks
            // them.
            this.SetBoilButtonEnabled(false);
            if ((UnityEngine.Object)this.colliderLock != (UnityEngine.Object)null)
            {
                this.colliderLock.isTrigger = false;
            }
            this.isExceptBuyRecept = true;
            Packet _oPacket = new CookResultPacket(gameItems);
            ServerHandler.QueuePacketWithCallback(_oPacket, new EventHandler(this.OnGetBoilResult));
        }
        return;
    }

    private void OnGetBoilResult(object sender, EventArgs e)
    {
        // Callback for CookResultPacket; a destroyed screen or a null reply stops here.
        if ((UnityEngine.Object)this == (UnityEngine.Object)null || sender == null)
        {
            return;
        }
        this.error = false;
        this.keyIngridient = string.Empty;
        this.isSlotHandlerFiniched = true;
        this.currentItem = null;
        // The string "none" means nothing was made: the items are consumed and the loss animation
        // runs, with currentItem null and error false.
        if (sender != null && sender.GetType() == typeof(string) && sender.ToString() == "none")
        {
            if (World.UseDebugLog)
            {
                UnityEngine.Debug.LogWarning("OnGetBoilResult = fuck !!!!");
            }
            this.ConsumeSlotItems();
            this.StartBoilAnimation();
            return;
        }
        if (sender == null)
        {
            this.ConsumeSlotItems();
            if (World.UseDebugLog)
            {
                UnityEngine.Debug.LogWarning("OnGetBoilResult = null");
            }
            return;
        }
        Dictionary<string, object> newResult = (Dictionary<string, object>)sender;
        if (newResult == null)
        {
            this.ConsumeSlotItems();
            if (World.UseDebugLog)
            {
                UnityEngine.Debug.LogWarning("OnGetBoilResult Dictionary<string, object> = null");
            }
            return;
        }
        // The result may be nested under "vars" and then "cook_result"; either level is used as
        // found.
        if (newResult.ContainsKey("vars"))
        {
            newResult = (Dictionary<string, object>)newResult["vars"];
            if (newResult.ContainsKey("cook_result"))
            {
                newResult = (Dictionary<string, object>)newResult["cook_result"];
            }
        }
        if (newResult.ContainsKey("errorID"))
        {
            // Only error 12010 animates, showing the ingredient named by "key". Other errors
            // unlock the button and collider and return, and the slot items are not consumed.
            if ((int)newResult["errorID"] == 12010)
            {
                if (newResult.ContainsKey("key"))
                {
                    this.keyIngridient = newResult["key"].ToString();
                }
                if (newResult.ContainsKey("title"))
                {
                    this.titleIngridientIndex = (int)newResult["title"];
                }
                this.error = true;
                this.StartBoilAnimation();
            }
            else
            {
                this.SetBoilButtonEnabled(true);
                if ((UnityEngine.Object)this.colliderLock != (UnityEngine.Object)null)
                {
                    this.colliderLock.isTrigger = true;
                }
            }
            return;
        }
        // From here the boil succeeded, so the slot items are taken out of the inventory.
        this.ConsumeSlotItems();
        Item _newItem = null;
        // A result item is built from "result_item"/"user_item" and placed in the bag holders;
        // without one currentItem stays null and the boil ends as a loss.
        if (newResult.ContainsKey("result_item") && newResult["result_item"].ToString() != "none")
        {
            World.PlayFx("sfx_boil");
            Dictionary<string, object> dicItem = (Dictionary<string, object>)newResult["result_item"];
            if (dicItem.ContainsKey("user_item"))
            {
                Dictionary<string, object> dicExeptionalItem = (Dictionary<string, object>)dicItem["user_item"];
                ItemCategory category;
                _newItem = Item.CreateFromDataOut(dicExeptionalItem, out category, ECategory.invalid);
                _newItem.SecondaryHolder = ItemHolders.bag;
                _newItem.PrimaryHolder = ItemHolders.bag;
                this.currentItem = _newItem;
            }
        }
        if (newResult.ContainsKey("recipe"))
        {
            // Starts as new unless marked default. At magic book level 0 that value stands, so the
            // dialog uses the level-0 line. At higher levels AddRecipe decides, so a recipe
            // already known is not new.
            this.isRecipeNewTry = true;
            Dictionary<string, object> dic = (Dictionary<string, object>)newResult["recipe"];
            if (dic.ContainsKey("is_default") && (bool)dic["is_default"])
            {
                this.isRecipeNewTry = false;
            }
            if (World.GetCharacter().GetMagicBook() > 0)
            {
                this.isRecipeNewTry = this.AddRecipe(dic);
                this.RefreshRecepts();
            }
            // An essence result never shows the new-recipe line.
            if (this.currentItem != null && this.currentItem.PlaceHolder == EPlaceHolder.essence)
            {
                this.isRecipeNewTry = false;
            }
        }
        this.StartBoilAnimation();
        return;
    }

    private void StartBoilAnimation()
    {
        ItemHandler[] items = this.slotInventory.GetComponentsInChildren<ItemHandler>();
        for (int i = 0; i < (int)items.Length; i++)
        {
            // Each slot item's texture is hidden and a copy is animated inside MagicPanel.
            UITexture textSlot = items[i].transform.GetComponentInChildren<UITexture>();
            textSlot.gameObject.SetActiveRecursively(false);
            GameObject instItem = UnityEngine.Object.Instantiate(textSlot.gameObject) as GameObject;
            instItem.transform.parent = this.MagicPanel.transform;
            instItem.transform.position = textSlot.transform.position;
            instItem.transform.localScale = textSlot.transform.localScale;
            instItem.AddComponent<ItemBoilAnim>().PlayBoilAnimation();
        }
        // Bubbles speed up for the boil and drop back to 4 in OnEndCreateNewEllement.
        this.bubbles.CountPerSecond = 12;
        // One-second tween from 0 to 100 on this object; when it finishes it calls OnBoilFinish by
        // name.
        TweenValueInt tv = TweenValueInt.Begin(base.gameObject, 1f, 0, 100);
        tv.target = base.transform;
        tv.functionNameFinish = "OnBoilFinish";
        return;
    }

    private void OnBoilFinish()
    {
        string itemKey = "alch_blot";
        if (this.currentItem != null)
        {
            itemKey = this.currentItem.Key;
        }
        this.newEllementSprite.gameObject.SetActiveRecursively(true);
        this.newEllementSprite.transform.localScale = UnityEngine.Vector3.zero;
        // Error 12010 with a key shows that ingredient's sprite; otherwise the result's Key, or
        // "alch_blot" when nothing was made.
        this.newEllementSprite.spriteName = this.error && this.keyIngridient != string.Empty ? this.keyIngridient : itemKey;
        this.isBoilClipFinished = true;
        TweenPosition.Begin(this.newEllement.gameObject, 1f, new UnityEngine.Vector3(0f, -100f, 0f));
        UnityEngine.Animation anim = this.MagicPanel.GetComponentInChildren<UnityEngine.Animation>();
        // The panel's animation is rewound and played once, then OnEndCreateNewEllement is called.
        anim.gameObject.active = true;
        anim.wrapMode = WrapMode.Once;
        anim.Rewind();
        ActiveAnimation ret = ActiveAnimation.Play(anim, anim.clip.name, AnimationOrTween.Direction.Forward);
        ret.eventReceiver = base.gameObject;
        ret.callWhenFinished = "OnEndCreateNewEllement";
        World.PlayFx("sfx_boil_success");
        // Slot items were already detached or left in place by OnGetBoilResult; this only clears
        // the cauldron's slots.
        this.ClearSlots();
        return;
    }

    private void OnEndCreateNewEllement()
    {
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.LogWarning("End Clip !!!!!!!!!!!11");
        }
        this.bubbles.CountPerSecond = 4;
        if (this.currentItem == null)
        {
            // No item: the sprite drops to y = -300 over one second, then OnEndLoose runs.
            UnityEngine.Vector3 l = this.newEllement.transform.localPosition;
            l.y = -300f;
            TweenPosition tw = TweenPosition.Begin(this.newEllement.gameObject, 1f, l);
            tw.eventReceiver = base.gameObject;
            tw.callWhenFinished = "OnEndLoose";
            return;
        }
        InventoryHandler inven = this.heroInventoryIng;
        // The result goes to the discounts panel or the ingredients panel by placeholder, and that
        // tab is selected.
        if (this.currentItem.PlaceHolder == EPlaceHolder.discounts)
        {
            inven = this.heroInventoryDis;
            this.tabButtonsInventory[1].SetSelected();
        }
        else
        {
            this.tabButtonsInventory[0].SetSelected();
        }
        // With no free slot, the win dialog is shown without placing the item in the tab.
        SlotHandler freeslot = inven.FindEmptySlot();
        if ((UnityEngine.Object)freeslot == (UnityEngine.Object)null)
        {
            this.newEllementSprite.gameObject.SetActiveRecursively(false);
            this.ShowWinDialog();
            return;
        }
        GameObject go = new GameObject("nitem");
        go.transform.parent = freeslot.transform;
        go.transform.localScale = UnityEngine.Vector3.one;
        // The new item starts where the sprite is, at z = -1, inside the free slot.
        UnityEngine.Vector3 sour = this.newEllementSprite.transform.position;
        sour.z = -1f;
        go.transform.position = sour;
        this.newEllementSprite.gameObject.SetActiveRecursively(false);
        UITexture texItem = NGUITools.AddWidget<UITexture>(go);
        texItem.m_UseAutoPixelPerfect = false;
        // The slot texture reuses the sprite name picked in OnBoilFinish.
        texItem.TextureName = this.newEllementSprite.spriteName;
        texItem.transform.localScale = new UnityEngine.Vector3(60f, 60f, 0f);
        ItemHandler newItem = go.AddComponent<ItemHandler>();
        newItem.StartHolder = ItemHolders.bag;
        newItem.CurrHolder = ItemHolders.bag;
        newItem.item = this.currentItem;
        newItem.itemType = this.currentItem.PlaceHolder;
        newItem.originalParent = freeslot.transform;
        freeslot.SlotItem = newItem;
        // Registers OnEndWin, by name on this transform, as the new handler's callback.
        newItem.SetCallBack(base.transform, "OnEndWin");
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.LogWarning("End Clip !!!!!!!!!!!22");
        }
        return;
    }

    private void OnEndLoose()
    {
        // Removes the drop tween, which still carries the OnEndLoose callback, from newEllement.
        UnityEngine.Object.DestroyImmediate(this.newEllement.gameObject.GetComponent<TweenPosition>());
        if (this.error)
        {
            // Error 12010 did not consume the items, so the panels are rebuilt from the inventory.
            Dlg.ShowDialogWindowNGUI(239);
            this.FillHeroInventories();
        }
        else
        {
            WrapWndParams prms = new WrapWndParams(1627);
            prms.Buttons = new ArrayList
            {
                EButton.Back
            };
            prms.Message = Locale.GetText(1630);
            prms.Caption = Locale.GetText(1627);
            prms.IconName = "ib_cauldron";
            prms.sound = EDialogSound.ui_negative;
            Dlg.ShowDialogWindowNGUI(prms);
        }
        this.SetBoilButtonEnabled(true);
        if ((UnityEngine.Object)this.colliderLock != (UnityEngine.Object)null)
        {
            this.colliderLock.isTrigger = true;
        }
        return;
    }

    private void OnEndWin()
    {
        // A 0.8-second tween used only as a delay before ShowWinDialog.
        TweenValue tw = TweenValue.Begin(base.gameObject, 0.8f, 10f);
        tw.eventReceiver = base.gameObject;
        tw.callWhenFinished = "ShowWinDialog";
        return;
    }

    private void ShowWinDialog()
    {
        // Reads currentItem.TitleText; it is reached only after a result item was set.
        WrapWndParams prms = new WrapWndParams(1628);
        prms.Buttons = new ArrayList
        {
            EButton.Back
        };
        prms.Message = Locale.GetText(1629);
        // "&ingredient" in the caption text is replaced with the result's title.
        prms.Caption = Locale.GetText(1628).Replace("&ingredient", this.currentItem.TitleText);
        if (this.isRecipeNewTry)
        {
            // A new recipe adds text 1631 at magic book level 0 and text 1632 at higher levels.
            if (World.GetCharacter().GetMagicBook() == 0)
            {
                prms.Caption = prms.Caption + "\n\n" + Locale.GetText(1631).Replace("&ingredient", this.currentItem.TitleText);
            }
            else
            {
                prms.Caption = prms.Caption + "\n\n" + Locale.GetText(1632).Replace("&ingredient", this.currentItem.TitleText);
            }
        }
        prms.IconName = "ib_cauldron";
        prms.sound = EDialogSound.ui_positive;
        Dlg.ShowDialogWindowNGUI(prms);
        this.SetBoilButtonEnabled(true);
        if ((UnityEngine.Object)this.colliderLock != (UnityEngine.Object)null)
        {
            this.colliderLock.isTrigger = true;
        }
        return;
    }

    private void ConsumeSlotItems()
    {
        // Removes each slot item from the character's inventory; the slot widgets stay until
        // ClearSlots.
        ItemHandler[] items = this.slotInventory.GetComponentsInChildren<ItemHandler>();
        for (int i = 0; i < (int)items.Length; i++)
        {
            CharacterInfo mViewHandler = World.GetCharacter();
            Item currentItemHandler = items[i].item;
            mViewHandler.GetInventory().DetachItem(currentItemHandler);
        }
        return;
    }

    private void ClearSlots()
    {
        ItemHandler[] items = this.slotInventory.GetComponentsInChildren<ItemHandler>();
        for (int i = 0; i < (int)items.Length; i++)
        {
            // Empties each slot and destroys only the ItemHandler component, not its GameObject.
            SlotHandler parent = items[i].GetParentSlot();
            parent.SlotItem = null;
            UnityEngine.Object.Destroy(items[i]);
        }
        return;
    }

    private void RefreshRecepts()
    {
        // Fills widgets from index 0; widgets past the recipe count keep what they showed before.
        int i = 0;
        IEnumerator enumerator = this.recepts.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, Recept> _pair = (KeyValuePair<string, Recept>)enumerator.Current;
                // When recipes exceed the widget count, the extra recipes are not shown.
                if ((int)this.Recepts.Length > i)
                {
                    this.Recepts[i].Init(_pair.Value);
                }
                else
                {
                    break;
                }
                i++;
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return;
    }

    private void OnMarketUpdated(object sender, EventArgs e)
    {
        // Rebuilds both bag panels and their slot states after a market purchase.
        this.FillHeroInventories();
        this.InitInventorySlots(this.heroInventoryIng.transform, ItemHolders.bag, HeroBagFiltr.bag);
        this.InitInventorySlots(this.heroInventoryDis.transform, ItemHolders.bag, HeroBagFiltr.magic);
        return;
    }

    private void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so this removes the
        // handler added in Start.
        MarketBuyHandler.m_UpdateEvnts -= new EventHandler(this.OnMarketUpdated);
        // After a boil, or when the shared flag is set, asks the server for the player's items and
        // clears the flag.
        if (this.isExceptBuyRecept || BaseScreenHandler.UpdateItemsFromServer)
        {
            BaseScreenHandler.UpdateItemsFromServer = false;
            Packet _oPacket = new PlayerItemsPacket();
            ServerHandler.QueuePacket(_oPacket);
        }
        return;
    }

    internal void PopHero(ItemHandler it)
    {
        // Copies the handler's holders back onto the item before adding it to the bag.
        it.item.PrimaryHolder = it.StartHolder;
        it.item.SecondaryHolder = it.CurrHolder;
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.Log("-------------------   Cauld PopHero  1 ");
        }

        World.GetCharacter().AddBagItem(it.item);
        return;
    }

    internal void AddHero(ItemHandler it)
    {
        if (World.UseDebugLog)
        {
            UnityEngine.Debug.Log("-------------------   Cauld AddHero  1 ");
        }
        List<Item> heroItms = World.GetCharacter().GetInventory().GetItemsByPlaceHolder(ItemLocation.bag, ItemHolders.bag, new List<EPlaceHolder>
        {
            EPlaceHolder.essence,
            EPlaceHolder.ingredient
        });
        // An item already among the bag's ingredients and essences is left as it is.
        if (heroItms.Contains(it.item))
        {
            if (World.UseDebugLog)
            {
                UnityEngine.Debug.Log("-------------------   Cauld AddHero  1 return");
            }
            return;
        }
        int heroMaxSlotsIngr = World.GetCharacter().GetBagCapacity(ItemHolders.bag);
        int freeSlot = World.GetCharacter().GetInventory().FindFreeSlot(heroMaxSlotsIngr, it.item);
        // The holders are restored even when no free slot is found; -1 leaves the item unplaced.
        it.item.PrimaryHolder = it.StartHolder;
        it.item.SecondaryHolder = it.CurrHolder;
        if (freeSlot == -1)
        {
            return;
        }
        World.GetCharacter().GetInventory().PlaceItem(it.item, ItemLocation.bag, freeSlot);
        return;
    }

    private void ShowItemDescription(ItemHandler item)
    {
        if ((UnityEngine.Object)this.itemDescription != (UnityEngine.Object)null)
        {
            // Only one popup exists at a time.
            UnityEngine.Object.Destroy(this.itemDescription.gameObject);
        }
        GameObject go = new GameObject("popup");
        go.transform.parent = item.transform;
        go.transform.localScale = UnityEngine.Vector3.one;
        SlotMashinePopup sm = go.AddComponent<SlotMashinePopup>();
        // Replaces "feb7b5" with "000000" and turns every space into a line break, e.g. "Fire
        // Salt" shows as "Fire" over "Salt".
        sm.Init(item.item.BuildDescriptionDefault(false, false, true).name.Replace("feb7b5", "000000").Replace(" ", "\n"), 46f);
        this.itemDescription = go.transform;
        return;
    }
}
