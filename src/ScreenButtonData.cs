/// <summary>
/// Holds a screen id, a label, a button index and a slot index.
/// </summary>
internal class ScreenButtonData
{
	internal EScreenID screenId;
	internal UILabel Label;
	internal int buttonIndex;
	internal int slotIndex;

	public ScreenButtonData()
	{}
}
