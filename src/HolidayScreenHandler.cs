/*
 * Holds holiday settings for each screen and uses them to place decoration prefabs, remove them,
 * and choose a screen's sound. Lookups go through GetScreenData, a linear scan of HolidayScreens.
 * ShowScreen and StartDragon place prefabs under parent objects found by name. DestroyPrefabs
 * finds the same names again and destroys them. Placed objects are renamed to their prefab name,
 * which lets later Find calls match them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HolidayScreenHandler : MonoBehaviour
{
    [SerializeField]
    public List<HolidayScreen> HolidayScreens;

    public Dictionary<EScreenID, int> holidayDictionary = new Dictionary<EScreenID, int>();

    private bool isInitScreenHolidrays;

    private void Awake()
    {
        this.isInitScreenHolidrays = false;
    }

    private void InitDictionary()
    {
        foreach (HolidayScreen current in this.HolidayScreens)
        {
            // For a duplicate screen id the first entry's index is kept, and IndexOf returns that
            // first position.
            if (!this.holidayDictionary.ContainsKey(current.screenID))
            {
                this.holidayDictionary.Add(current.screenID, this.HolidayScreens.IndexOf(current));
            }
        }
    }

    private HolidayScreen GetScreenData(EScreenID screenID)
    {
        foreach (HolidayScreen current in this.HolidayScreens)
        {
            // The first entry with a matching id wins; with no match, null is returned and callers
            // fall back.
            if (current.screenID == screenID)
                return current;
        }

        return null;
    }

    internal void ShowScreen(EScreenID screenID, Transform trans)
    {
        // A screen with no entry yields null, which InitHolidayScreens ignores.
        InitHolidayScreens(GetScreenData(screenID), trans);
    }

    /// <summary>
    /// The dragon has come: its decorations go up on the current screen.
    /// </summary>
    internal void StartDragon()
    {
        ShowScreen(World.GetCurrentScreen(), World.Instance.m_UIAnchor.transform);
    }

    internal string ResolveSound(EScreenID screenID, string soundName)
    {
        HolidayScreen screenData = this.GetScreenData(screenID);

        if (screenData == null)
            return soundName;

        // An empty custom sound means no override, even when replaceSound or replaceSoundRandom is
        // set.
        if (string.IsNullOrEmpty(screenData.customSound))
            return soundName;

        if (screenData.replaceSound)
        {
            return screenData.customSound;
        }
        else if (screenData.replaceSoundRandom)
        {
            // Range with int arguments gives 0 to 99, and only 51 to 99 pass, so the custom sound
            // plays 49 times in 100.
            int randomValue = UnityEngine.Random.Range(0, 100);
            if (randomValue > 50)
            {
                return screenData.customSound;
            }

            return soundName;
        }
        else
        {
            return soundName;
        }
    }

    internal void DestroyPrefabs()
    {
        for (int index = 0; index < this.HolidayScreens.Count; index++)
        {
            for (int indexPrefab = 0; indexPrefab < this.HolidayScreens[index].prefabs.Count; indexPrefab++)
            {
                // Find returns one object per name, and placement creates at most one per name, so
                // each entry removes its single instance.
                GameObject curObj = GameObject.Find(this.HolidayScreens[index].prefabs[indexPrefab].prefabName);
                UnityEngine.Object.Destroy(curObj);
            }
        }
    }

    private void InitHolidayScreens(HolidayScreen hol, Transform trans)
    {
        if (hol == null)
            return;

        if (hol.prefabs == null || hol.prefabs.Count <= 0)
            return;

        foreach (PrefabData prefab in hol.prefabs)
        {
            // Entries that lack a parent name or a prefab name are skipped.
            if (!string.IsNullOrEmpty(prefab.parentPrefab) && !string.IsNullOrEmpty(prefab.prefabName))
            {
                GameObject parentObj = GameObject.Find(prefab.parentPrefab);
                if (parentObj == null)
                    continue;

                // If an object with this name already exists, nothing is placed, so repeated calls
                // do not stack copies.
                GameObject findObj = GameObject.Find(prefab.prefabName);
                if (findObj != null)
                    continue;

                GameObject newObj = UnityEngine.Object.Instantiate(ResourceHandler.LoadRs(prefab.prefabName, true)) as GameObject;
                // Without the rename, Unity's "(Clone)" suffix would stop the Find checks here and
                // in DestroyPrefabs from matching.
                newObj.name = prefab.prefabName;
                newObj.transform.parent = parentObj.transform;
                // Scale is reset after parenting, and the position from the data is taken relative
                // to the parent.
                newObj.transform.localScale = Vector3.one;
                newObj.transform.localPosition = prefab.positionInParent;
            }
        }

        return;
    }
}
