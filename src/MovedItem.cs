using System;

/// <summary>
/// The merchant item a tutorial step asks the player to move: its category and its slot there.
/// </summary>
[Serializable]
internal class MovedItem
{
	public ItemCategory m_Filtr;
	public int slot_index;
}
