/// <summary>
/// {@link DataHolder} item state when trying to dress it.
/// {@link EEquipState#possible} OK
/// {@link EEquipState#req_level} It's too early to wear
/// {@link EEquipState#placeholder} You don't have this item yet
/// </summary>

public enum EEquipState {
	/// <summary>
	/// Only possible (0) allows equipping the item.
	/// </summary>
	possible = 0,
	req_level,
	placeholder,
	/// <summary>
	/// specific_item is 3 and has no meaning in the type's own summary.
	/// </summary>
	specific_item
}
