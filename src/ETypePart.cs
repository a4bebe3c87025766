/// <summary>
/// head or body to wear sugj item
/// </summary>

public enum ETypePart {
	/// <summary>
	/// Invalid is 0.
	/// </summary>
	Invalid,
    Body,
	Head		// head
}
