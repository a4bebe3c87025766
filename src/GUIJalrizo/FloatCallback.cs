namespace GUIJalrizo {
	/// <summary>
	/// Единый тип вызова с параметром float.
	/// </summary>
	internal delegate void FloatCallback( float param );
}
