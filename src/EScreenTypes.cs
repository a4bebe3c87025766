/*
 * Screen layout types; screenstart and count carry HideInInspector, so the Unity Inspector hides
 * them.
 */
using UnityEngine;

public enum EScreenTypes {
        screen800x480,
        screendefault,
        screen400x240,
        screen960x540,       
		[HideInInspector]
        screenstart,
		[HideInInspector]
        count
}
