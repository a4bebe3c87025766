/// <summary>
/// Pairs an index and a locale number with a currency. Both constructors go through Init, and the
/// two-argument one leaves the currency at Ecurrency.count.
/// </summary>
class LocalizedCurrency
{
	public int index;

	public int locale;

	public Ecurrency m_Currency;

	internal LocalizedCurrency(int i, int l, Ecurrency cr)
	{
		this.m_Currency = Ecurrency.count;
		this.Init(i, l, cr);
	}

	internal LocalizedCurrency(int i, int l)
	{
		this.m_Currency = Ecurrency.count;
		this.Init(i, l, Ecurrency.count);
	}

	void Init(int i, int l, Ecurrency cr)
	{
		this.index = i;
		this.locale = l;
		this.m_Currency = cr;
	}
}
