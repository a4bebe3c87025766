/*
 * Shows the treasury screen's three doors, choosing each door's texture by the level of its
 * building and giving each door a fixed scale. Start looks up each door's UITexture, fills them in
 * through UpdateTextures and then calls World.ToggleTransition with false.
 */
using UnityEngine;

public class TreHandler : BaseScreenHandler
{
    public Transform gold;
    public Transform exit;
    public Transform shroo;

    UITexture goldTexture;
    UITexture shrooTexture;
    UITexture exitTexture;

    public Vector3 GoldScale = new Vector3(166f, 166f, 0f);
    public Vector3 ShrooScale = new Vector3(54f, 126f, 0f);
    public Vector3 ExitScale = new Vector3(373f, 294f, 0f);

    string[] shroo_doors  = new[] { "tre_shr_door_1", "tre_shr_door_2", "tre_shr_door_3" };
    string[] gold_doors   = new[] { "tre_sgol_door_1","tre_sgol_door_2","tre_sgol_door_3" };
    string[] exit_doors   = new[] { "tre_stair_1", "tre_stair_2", "tre_stair_3" };

    #region unity methods
    protected override void Start()
    {
        base.Start();

        // The textures are fetched before UpdateTextures runs because each setter skips a door
        // whose texture is null.
        goldTexture = gold.GetComponent<UITexture>();
        exitTexture = exit.GetComponent<UITexture>();
        shrooTexture = shroo.GetComponent<UITexture>();

        UpdateTextures();
        World.ToggleTransition( false );
    }
    #endregion

    internal void SetGoldTexture( string name)
    {
        if( goldTexture != null)
        {
            goldTexture.TextureName = name;
            goldTexture.transform.localScale = GoldScale;
        }
    }

    internal void SetExitTexture( string name)
    {
        if( exitTexture != null)
        {
            exitTexture.TextureName = name;
            exitTexture.transform.localScale = ExitScale;
        }
    }

    internal void UpdateTextures()
    {
        // Each level is used directly as an index into a three-name array, so levels must be 0 to
        // 2; a gold treasury at level 1 selects tre_sgol_door_2.
        int shr = World.Instance.Character.GetBuildingLevel( EBuildings.shrooms_treasury);
        int gol = World.Instance.Character.GetBuildingLevel( EBuildings.gold_treasury);
        int exit = World.Instance.Character.GetBuildingLevel( EBuildings.treasury);

        SetGoldTexture( gold_doors[ gol]);
        SetExitTexture( exit_doors[ exit]);
        SetShroomTexture( shroo_doors[ shr]);
    }

    internal void SetShroomTexture(string name)
    {
        if(shrooTexture != null)
        {
            shrooTexture.TextureName = name;
            shrooTexture.transform.localScale = ShrooScale;
        }
    }
}
