/// <summary>
/// Tutorial step that ends when the player puts an item on (the merchant reports every change of
/// the equipment through MerchantHandler.m_EquipChanged).
/// </summary>
class MoveItemToEquipAction : TBaseAction
{
	protected override void Init(ElementTutorial et)
	{
		m_et = et;
		MerchantHandler.m_EquipChanged = new System.EventHandler(OnEquipChanged);
		StartDone();
	}

	private void OnEquipChanged(object sender, System.EventArgs e)
	{
		MerchantHandler.m_EquipChanged = null;
		m_Stop = true;
	}

	protected override void Stop()
	{
		Notify(null, null);
	}

	internal override void ResetLocks()
	{
		MerchantHandler.m_EquipChanged = null;
		m_Stop = true;
	}
}
