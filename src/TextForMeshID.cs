/// <summary>
/// Market ingredient texts, as locale ids.
/// </summary>
static class TextForMeshID
{
	/// <summary>
	/// Each id is given explicitly, and they run one after another from 2135 to 2152, so reordering
	/// these lines changes no value and a new text needs an id not used here.
	/// </summary>
	internal const int etext_items_e_001 = 2135;
	internal const int etext_items_i_001 = 2136;
	internal const int etext_items_i_002 = 2137;
	internal const int etext_items_i_003 = 2138;
	internal const int etext_items_i_004 = 2139;
	internal const int etext_items_i_005 = 2140;
	internal const int etext_items_i_006 = 2141;
	internal const int etext_items_i_007 = 2142;
	internal const int etext_items_i_008 = 2143;
	/// <summary>
	/// The an_items ids continue straight on from the etext ids, 2144 following 2143.
	/// </summary>
	internal const int an_items_tablet = 2144;
	internal const int an_items_feather_quill = 2145;
	internal const int an_items_ink = 2146;
	internal const int an_items_B_sugar = 2147;
	internal const int an_items_egg = 2148;
	internal const int an_items_honey = 2149;
	internal const int an_items_salt = 2150;
	internal const int an_items_lemon = 2151;
	internal const int an_items_yeast = 2152;
}
