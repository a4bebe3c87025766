/// <summary>
/// Four drink kinds with explicit values 0 to 3.
/// </summary>
public enum EDrinkType {
    beer = 0,
	ale = 1,
	shot = 2,
	cocktail = 3,
}
