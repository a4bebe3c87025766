/// <summary>
/// Hit results: miss is 0, then head, body, tail and tower_def.
/// </summary>
public enum EHitTarget {
	miss = 0,
	head = 1,
	body = 2,
	tail = 3,
	tower_def = 4, 
}
