/*
 * Drives the sell form for the selected item: it checks the typed price against the chosen
 * currency's range and, every second, tints the sale button to show whether the price is valid. A
 * valid price sends a PutForSalePacket; once the server answers, InitHeroItems and
 * OnPutForSaleItem are sent up the hierarchy so parent components refresh. An invalid price opens
 * a dialog that shows the item's minimum price for that currency. Toggle 0 selects the first
 * currency (money1); otherwise the second (money2) is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarketSaleSelectedItem : MonoBehaviour
{
    [SerializeField]
    private MarketBuySelectedItemHandler m_ItemDescription = null;
    [SerializeField]
    private UIInput m_InputCost = null;
    [SerializeField]
    private UIButtonColored m_ButtonSale = null;
    [SerializeField]
    private UICheckbox[] m_CurrencyToggles = null;

    float m_Timer = 0;
    const float m_UpdateTimer = 1f;

    Color m_Normal = Color.red;
    Color m_Disabled = Color.gray;
    Item m_Item;

    private void Awake()
    {
        // The button's own colors are read before ColorNormal is overwritten, since ColorNormal
        // then flips between the two.
        m_Normal = m_ButtonSale.ColorNormal;
        m_Disabled = m_ButtonSale.ColorDisable;
        m_ButtonSale.ColorNormal = IsSale(m_InputCost.text) ? m_Normal : m_Disabled;
    }
    /// <summary>
    /// Called by SendMessage; the item kept here is the one PutOnSale lists.
    /// </summary>
    void SelectItem(ItemHandler it)
    {
        m_ItemDescription.SendMessage("SetItem", it.item);
        m_Item = it.item;
    }
    void OnBtnPutSaleClick()
    {
        if (IsSale(m_InputCost.text))
        {
            PutOnSale();
        }
        else
        {
            if(m_CurrencyToggles[0].isChecked)
            {
                Dictionary<string, string> vars5 = new Dictionary<string, string>();

                // Default minimums match those in IsSale and are replaced by the selected item's
                // own minimum when a slot item exists.
                var minPrice = "25";
                if (SlotHandler.selectedSlot != null
                    && SlotHandler.selectedSlot.SlotItem != null
                    && SlotHandler.selectedSlot.SlotItem.item != null
                    )
                {
                    minPrice = SlotHandler.selectedSlot.SlotItem.item.market_min_sell_price_money1.ToString();
                }

                // The price is wrapped in NGUI color tags and passed to the dialog as its "value"
                // variable.
                vars5.Add("value", "[E0AB1B]" + minPrice + "[-] ");

                Dlg.ShowDialogWindowNGUI(221, vars5);
            }
            else
            {
                Dictionary<string, string> vars5 = new Dictionary<string, string>();

                var minPrice = "1";
                if (SlotHandler.selectedSlot != null
                    && SlotHandler.selectedSlot.SlotItem != null
                    && SlotHandler.selectedSlot.SlotItem.item != null
                    )
                {
                    minPrice = SlotHandler.selectedSlot.SlotItem.item.market_min_sell_price_money2.ToString();
                }

                vars5.Add("value", "[dc66c2]" + minPrice + "[-] [i:i_shroo]");

                Dlg.ShowDialogWindowNGUI(222, vars5);
            }
        }
    }

    void PutOnSale()
    {
        int nCost = 0;
        if (int.TryParse(m_InputCost.text, out nCost))
        {
            int nCostGold = 0;
            int nCostSilver = 0;
            if (m_CurrencyToggles[0].isChecked)
            {
                nCostGold = nCost;
            }
            else
            {
                nCostSilver = nCost;
            }
            ServerHandler.QueuePacketWithCallback(new PutForSalePacket(m_Item.Uid, nCostGold, nCostSilver), (x, e) =>
            {
                if (this == null) return;
                // The callback can arrive after this panel is destroyed, hence the null check
                // above.
                SendMessageUpwards("InitHeroItems");
                SendMessageUpwards("OnPutForSaleItem");
            });
        }
        else
        {
            // Reached only if the text no longer parses, so the currency's dialog is shown without
            // a price.
            if (m_CurrencyToggles[0].isChecked)
            {
                Dlg.ShowDialogWindowNGUI(221);
            }
            else
            {
                Dlg.ShowDialogWindowNGUI(222);
            }
        }
    }

    void Update()
    {
        m_Timer += Time.deltaTime;
        if (m_Timer > m_UpdateTimer)
        {
            m_Timer = 0;
            // Polled once a second instead of on each keystroke.
            m_ButtonSale.ColorNormal = IsSale(m_InputCost.text) ? m_Normal : m_Disabled;
        }
    }

    bool IsSale(string vl)
    {
        // Empty text always counts as invalid.
        if (string.IsNullOrEmpty(vl)) return false;

        int correctCost = 0;
        int maxCost = m_CurrencyToggles[0].isChecked ? 999999 : 999;
        int minCost = m_CurrencyToggles[0].isChecked ? 25 : 1;
        // The selected slot's item minimum replaces the default of 25 or 1; the maximum of 999999
        // or 999 always applies.
        if (SlotHandler.selectedSlot != null // item active
            && SlotHandler.selectedSlot.SlotItem != null // item active
            && SlotHandler.selectedSlot.SlotItem.item != null // hero has it
            )
        {
			minCost = m_CurrencyToggles[0].isChecked ? SlotHandler.selectedSlot.SlotItem.item.market_min_sell_price_money1
                : SlotHandler.selectedSlot.SlotItem.item.market_min_sell_price_money2;
        }

        // With currency 0 and a minimum of 25, "30" passes while "20" or "abc" fails.
        if (int.TryParse(vl, out correctCost)
            && correctCost <= maxCost
            && correctCost >= minCost
            )
        {
            return true;
        }
        return false;

    }
}
