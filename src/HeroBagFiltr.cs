/// <summary>
/// Hero bag filter: bag is 0 and magic is 1.
/// </summary>
public enum HeroBagFiltr {
	bag = 0,
	magic
}
