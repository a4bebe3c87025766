/// <summary>
/// Holds one reward's amount, cost, currency and LoadStage; the currency starts at Ecurrency.count.
/// </summary>
internal class RewardEntry
{
	internal int Amount;
	
	internal int Cost;
	
	internal Ecurrency Currency;
	
	internal LoadStage Reward;
	
	internal RewardEntry()
	{
		this.Currency = Ecurrency.count;
	}
}
