/// <summary>
/// Audio FX filter
/// </summary>

public enum EFXFilter {
	/// <summary>
	/// none is 0, so a default filter value means no filtering.
	/// </summary>
	none,
	LowPass
}
