/// <summary>
/// When will renderer start update sprite.
/// USE ONLY 0 MODE!!
/// </summary>

public enum SpriteRendererUpdateMode {
    /// <summary>
    /// Only None (0) is to be used, and it needs Refresh() to be called by hand.
    /// </summary>
    None,			//No auto-updates, need to call Refresh()
	Update,			//Update sprite in script Update() method
	LateUpdate,		//Update sprite in script LateUpdate() method
	FixedUpdate		//Update sprite in FixedUpdate() method
};
