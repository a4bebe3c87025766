/*
 * On Start, instantiates the HUD and village prefabs from Resources and renames the clones hud and
 * vill, replacing the default name Unity gives a clone.
 */
using UnityEngine;

using GUIJalrizo;


public class Test_hud_village : MonoBehaviour
{
    internal static GameObject InstantiateNamedResource(string name_resource, string name_object)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(name_resource));
        go.name = name_object;
        return go;

    }
    void Start()
    {
        InstantiateNamedResource("GUIInterface/GUIHud", "hud");
        InstantiateNamedResource("GUIInterface/GUIVillage", "vill");
    }
        // Update is called once per frame
    void Update()
    {
    }

   void OnGUI()
   {
   }
}
