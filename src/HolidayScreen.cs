/*
 * Serializable holiday settings for one screen: prefabs to place and an optional sound override.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HolidayScreen
{
	public EScreenID screenID;

	public List<PrefabData> prefabs;

	public string customSound;

	public bool replaceSound;

	public bool replaceSoundRandom;

}
