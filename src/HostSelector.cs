/// <summary>
/// Holds the last and current host choice. The last starts as invalid; the current keeps the enum
/// default, russian.
/// </summary>
internal class HostSelector
{
	public ETryHost m_LastHost;
	public ETryHost m_CurrHost;

	public enum ETryHost
	{
		russian = 0,
		english = 1,
		invalid = 2
	}

	public HostSelector()
	{
		m_LastHost = ETryHost.invalid;
		return;
	}
}
