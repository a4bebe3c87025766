/// <summary>
/// Where a scene panel is to scroll: to a building (use_offset) or to a screen index (location).
/// </summary>
class PanelPosition
{
	internal EBuildings m_building;

	internal bool use_offset;

	internal int location;
}
