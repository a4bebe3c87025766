/*
 * Shows one recipe: Recept holds up to four ingredient sprite names, an output sprite name and an
 * enable flag, and ReceptHandler copies them onto NGUI sprites. Init stores the Recept and fills
 * the sprites, and OnEnable fills them again so a panel that is shown again matches the stored
 * data. While rotate is set, Update spins the Ingridients transform and counter-rotates each child
 * UISprite so the icons keep their screen orientation.
 */
using UnityEngine;

public class Recept
{
    public string ingredient1;
    public string ingredient2;
    public string ingredient3;
    public string ingredient4;
    public string ingredientOut;
    public bool isEnable;

    /// <summary>
    /// Leaves every name empty and isEnable false, which __SetupLabels shows as a disabled recipe.
    /// </summary>
    internal Recept()
    {
        ingredient1 = string.Empty;
        ingredient2 = string.Empty;
        ingredient3 = string.Empty;
        ingredient4 = string.Empty;
        ingredientOut = string.Empty;
    }

    internal Recept(string _ingredient1, string _ingredient2, string _ingredient3, string _ingredient4, string _ingridientOut, bool _isEnable)
    {
        ingredient1 = string.Empty;
        ingredient2 = string.Empty;
        ingredient3 = string.Empty;
        ingredient4 = string.Empty;
        ingredientOut = string.Empty;

        ingredient1 = _ingredient1;
        ingredient2 = _ingredient2;
        ingredient3 = _ingredient3;
        ingredient4 = _ingredient4;
        ingredientOut = _ingridientOut;
        isEnable = _isEnable;
    }
}

public class ReceptHandler: MonoBehaviour
{
    public Transform Ingridients;
    public UISprite ingridient1;
    public UISprite ingridient2;
    public UISprite ingridient3;
    public UISprite ingridient4;
    public UILabel notActiveLabel;
#pragma warning disable 0414
    /// <summary>
    /// Null until Init runs; __SetupLabels returns early while it is.
    /// </summary>
    private Recept recept;
#pragma warning restore 0414
    public bool rotate;
    /// <summary>
    /// Seconds per full turn rather than a speed, so larger values rotate more slowly.
    /// </summary>
    public float rotateSpeed = 18f;
    float currRotateTime = 0;
    public UISprite ingridientOut;

    public void Init(Recept _recept)
    {    
        recept = _recept;
        __SetupLabels();    
    }

    void __SetupLabels()
    {
        // OnEnable can run before Init, when there is nothing to show yet.
        if (recept == null)
            return;
        
        ingridient1.enabled = recept.isEnable;
        ingridient2.enabled = recept.isEnable;
        ingridient3.enabled = recept.isEnable;
        ingridient4.enabled = recept.isEnable;
        // For this first ingredient the label gets fixed text and a fixed position, but its active
        // state is left as it is; any other recipe shows the label only when disabled.
        if (recept.ingredient1 == "alch_sl_bag")
        {
            notActiveLabel.text = Locale.GetText(1934);
            notActiveLabel.transform.localPosition = new Vector3(0f, 128f, -1f);
        }
        else
            notActiveLabel.gameObject.SetActiveRecursively(!recept.isEnable);
        // A disabled recipe shows the "alch_sl_ques" sprite in place of its output.
        ingridientOut.spriteName = recept.isEnable ? recept.ingredientOut : "alch_sl_ques";
        ingridientOut.MakePixelPerfect();          
       
        if (recept.isEnable)
        {
            ingridient1.spriteName = recept.ingredient1;
            ingridient2.spriteName = recept.ingredient2;
            // Slots 1 and 2 always take a name; an empty name in slot 3 or 4 hides that sprite
            // instead.
            if (recept.ingredient3 == string.Empty)
                ingridient3.enabled = false;
            else
                ingridient3.spriteName = recept.ingredient3;
            if (recept.ingredient4 == string.Empty)
                ingridient4.enabled = false;
            else
                ingridient4.spriteName = recept.ingredient4;
            ingridient1.MakePixelPerfect();
            ingridient2.MakePixelPerfect();
            ingridient3.MakePixelPerfect();
            ingridient4.MakePixelPerfect();

        }
        
    }

    void OnEnable()
    {
        __SetupLabels();        
    }   

    void Update()
    {
        if (!rotate)
            return;
        currRotateTime +=  Time.deltaTime;
        // Wraps the timer to 0 once it passes one period, starting the turn again.
        if (currRotateTime > rotateSpeed)
            currRotateTime = 0;
        Vector3 itemAngle = Ingridients.transform.localEulerAngles;
        // Example: with rotateSpeed 18, after 4.5 s the angle is 360 * 4.5 / 18 = 90 degrees.
        itemAngle.z = 360.0f * currRotateTime / rotateSpeed;
        Ingridients.transform.localEulerAngles = itemAngle;

        UISprite[] sprites = Ingridients.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {            
            Vector3 localSpriteAngles = sprites[i].transform.localEulerAngles;
            // Negating the parent's z cancels the spin for each sprite under Ingridients, so the
            // icons move around the circle but stay upright.
            localSpriteAngles.z = -itemAngle.z;
            sprites[i].transform.localEulerAngles = localSpriteAngles;
        }
    }
}
