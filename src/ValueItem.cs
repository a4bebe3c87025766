/// <summary>
/// Records where an item started and where it is now, and classifies the move. Merchant to bag is a
/// buy, merchant to hero a buy and use, bag to hero a take-on, and hero to bag a take-off. IsSale
/// holds for any start other than the merchant, whatever the current holder.
/// </summary>
public struct ValueItem
{
	private ItemHolders _m_StartHolder;

	private ItemHolders _m_CurrentHolder;

	public Item m_item;

	public ItemHolders m_CurrentHolder
	{
		get
		{
			return this._m_CurrentHolder;
		}
		set
		{
			this._m_CurrentHolder = value;
		}
	}

	public ItemHolders m_StartHolder
	{
		get
		{
			return this._m_StartHolder;
		}
		set
		{
			this._m_StartHolder = value;
		}
	}

	public bool IsBuy()
	{
		return this.m_StartHolder == ItemHolders.merchant && this.m_CurrentHolder == ItemHolders.bag;
	}

	public bool IsBuyAndUse()
	{
		return this.m_StartHolder == ItemHolders.merchant && this.m_CurrentHolder == ItemHolders.hero;
	}

	public bool IsTakeOn()
	{
		return this.m_StartHolder == ItemHolders.bag && this.m_CurrentHolder == ItemHolders.hero;
	}

	public bool IsTakeOff()
	{
		return this.m_StartHolder == ItemHolders.hero && this.m_CurrentHolder == ItemHolders.bag;
	}

	public bool IsSale()
	{
		return this.m_StartHolder != ItemHolders.merchant;
	}
}
