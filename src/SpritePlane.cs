/// <summary>
/// Plane for image
/// </summary>
public enum SpritePlane {
	/// <summary>
	/// PlaneXY is 0, the default plane.
	/// </summary>
	PlaneXY,	//ХУ плоскость
	PlaneXZ,	//ХZ плоскость
	PlaneZY		//ZУ плоскость
};
