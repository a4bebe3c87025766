/// <summary>
/// Item placeholder in "Item Handler" slots  
/// </summary>
public enum EPlaceHolder {
	/// <summary>
	/// The order matches EItemType from 0 to 8, so values can map across.
	/// </summary>
	invalid,		// This place is not valid/unavailable
	helmet,			// empty frog helmet placeholder
	amulet,			// empty amulet placeholder
	armor,			// empty armor placeholder
	weapon,			// empty weapon placeholder
	shield,			// empty shield placeholder
	ring, 			// empty ring placeholder
	potions,		// empty potions placeholder
	boost,			// empty boost placeholder
	/// <summary>
	/// ingredient to minerals (9 to 12) have no EItemType counterpart.
	/// </summary>
	ingredient,		// empty ingredient placeholder
	essence,		// empty essence placeholder
	discounts ,		// empty discount placeholder
	/// <summary>
	/// minerals needs an empty placeholder slot to behave correctly.
	/// </summary>
	minerals		// без пустого места он ведет себя нехорошо
}
