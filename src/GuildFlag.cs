/*
 * Renders a guild flag from three tinted, fill-masked layer sprites and an emblem sprite, and
 * keeps an 8-character hex code in sync with them. ApplyFlag parses the code into the seven
 * properties. Each property setter updates its sprite, then calls FleshFlagName to rebuild the
 * code from the current values, so FlagName matches the flag after any change. SetRandom drives
 * the same setters to make a random flag.
 */
using UnityEngine;

public class GuildFlag : MonoBehaviour
{
    int _form = 1;

    int _colorStyle = 1;

    int _colorLayer1 = 1;

    int _colorLayer2 = 1;

    int _colorLayer3 = 1;

    int _emblem = 1;

    int _colorEmblem = 1;

    /// <summary>
    /// Holds eight hex digits: form, color style, three layer colors, a two-digit emblem and the
    /// emblem color.
    /// </summary>
    string _flagName = string.Empty;

    public UIFilledSprite layer1;

    public UIFilledSprite layer2;

    public UIFilledSprite layer3;

    public UISprite emblem;

    /// <summary>
    /// Returns without effect for any name that is not exactly 8 characters long. A null name
    /// throws on Length, and a non-hex character makes Convert.ToInt32 throw. Example: "1213A0C5"
    /// gives form 1, style 2, layer colors 1, 3 and 10, emblem 0x0C = 12 and emblem color 5.
    /// </summary>
    public void ApplyFlag(string name)
    {
        if (name.Length != 8) return;


        string t_emblState = name[5 + 0].ToString() + name[6 + 0].ToString();

        this.Form = System.Convert.ToInt32(name[0].ToString(), 16);
        this.ColorStyle = System.Convert.ToInt32(name[1].ToString(), 16);
        this.ColorLayer1 = System.Convert.ToInt32(name[2].ToString(), 16);
        this.ColorLayer2 = System.Convert.ToInt32(name[3].ToString(), 16);
        this.ColorLayer3 = System.Convert.ToInt32(name[4].ToString(), 16);

        this.Emblem = System.Convert.ToInt32(t_emblState, 16);
        this.ColorEmblem = System.Convert.ToInt32(name[7].ToString(), 16);
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(_flagName))
            ApplyFlag(_flagName);
    }

    public string FlagName
    {
        get
        {
            return _flagName;
        }
        set
        {
            // The value is stored before ApplyFlag, so a value that is not 8 characters long stays
            // as given. A valid one is rebuilt by the setters, which turns lowercase hex into
            // uppercase.
            _flagName = value;
            ApplyFlag(_flagName);
        }
    }

    public int Form
    {
        get
        {
            return _form;
        }
        set
        {
            _form = value;
            // All three layers take the same shape sprite. Only this setter checks for missing
            // layers; the other setters expect every layer and the emblem to be assigned.
            if (layer1 != null)
                layer1.spriteName = "fled_fform_" + _form;
            if (layer2 != null)
                layer2.spriteName = "fled_fform_" + _form;
            if (layer3 != null)
                layer3.spriteName = "fled_fform_" + _form;

            FleshFlagName();
        }
    }

    public int Emblem
    {
        get
        {
            return _emblem;
        }
        set
        {
            _emblem = value;
            // Sprite names use two decimal digits while the code stores two hex digits: emblem 12
            // is "fled_emb_12" but "0C" in the code.
            emblem.spriteName = "fled_emb_" + _emblem.ToString().PadLeft(2, '0');
            FleshFlagName();
        }
    }

    public int ColorStyle
    {
        get
        {
            return _colorStyle;
        }
        set
        {
            _colorStyle = value;

            // Styles 1 and 3 fill horizontally, and every other value fills vertically.
            if (_colorStyle == 1 || _colorStyle == 3)
            {
                layer1.fillDirection = UIFilledSprite.FillDirection.Horizontal;
                layer2.fillDirection = UIFilledSprite.FillDirection.Horizontal;
                layer3.fillDirection = UIFilledSprite.FillDirection.Horizontal;
            }
            else
            {
                layer1.fillDirection = UIFilledSprite.FillDirection.Vertical;
                layer2.fillDirection = UIFilledSprite.FillDirection.Vertical;
                layer3.fillDirection = UIFilledSprite.FillDirection.Vertical;
            }

            // Layer 1 is always full. Layers 2 and 3 cover half for styles 1 and 2, a third for 3
            // and 4, and nothing for 5. Values outside 1 to 5 leave the fill amounts as they were.
            switch (_colorStyle)
            {
                case 1:
                    layer1.fillAmount = 1f;
                    layer2.fillAmount = 0.50f;
                    layer3.fillAmount = 0.50f;
                    break;
                case 2:
                    layer1.fillAmount = 1f;
                    layer2.fillAmount = 0.50f;
                    layer3.fillAmount = 0.50f;
                    break;

                case 3:
                    layer1.fillAmount = 1f;
                    layer2.fillAmount = 0.33f;
                    layer3.fillAmount = 0.33f;
                    break;

                case 4:
                    layer1.fillAmount = 1f;
                    layer2.fillAmount = 0.33f;
                    layer3.fillAmount = 0.33f;
                    break;

                case 5:
                    layer1.fillAmount = 1f;
                    layer2.fillAmount = 0f;
                    layer3.fillAmount = 0f;
                    break;
            }

            FleshFlagName();
        }
    }

    public int ColorEmblem
    {
        get
        {
            return _colorEmblem;
        }
        set
        {
            _colorEmblem = value;
            this.emblem.color = (Color)ColorSelector.GetColorById(_colorEmblem);
            FleshFlagName();
        }
    }

    public int ColorLayer1
    {
        get
        {
            return _colorLayer1;
        }
        set
        {
            _colorLayer1 = value;
            layer1.color = (Color)ColorSelector.GetColorById(value);
            FleshFlagName();
        }
    }

    public int ColorLayer2
    {
        get
        {
            return _colorLayer2;
        }
        set
        {
            _colorLayer2 = value;
            layer2.color = (Color)ColorSelector.GetColorById(value);
            FleshFlagName();
        }
    }

    public int ColorLayer3
    {
        get
        {
            return _colorLayer3;
        }
        set
        {
            _colorLayer3 = value;
            layer3.color = (Color)ColorSelector.GetColorById(value);
            FleshFlagName();
        }
    }

    private void FleshFlagName()
    {
        // Writes one uppercase hex digit per field, with the emblem padded to two. A field above
        // 15 adds a digit, and ApplyFlag ignores the resulting longer code.
        _flagName = 
            _form.ToString("X")
            + ColorStyle.ToString("X")
            + ColorLayer1.ToString("X")
            + ColorLayer2.ToString("X")
            + ColorLayer3.ToString("X")
            + Emblem.ToString("X").PadLeft(2, '0')
            + ColorEmblem.ToString("X");
    }

    public void SetRandom()
    {
        // Random.Range with ints excludes the upper bound: forms 1 to 8, styles 1 to 5, colors 0
        // to 15 and emblems 1 to 24. ColorStyle is set first because the layer lines read it.
        Form = Random.Range(1, 9);
        ColorStyle = Random.Range(1, 6);
        // Layer 1 color is forced to 0 for styles 1 and 2, and layers 2 and 3 are forced to 0 for
        // style 5.
        ColorLayer1 = ColorStyle < 3 ? 0 : Random.Range(0, 16);
        ColorLayer2 = ColorStyle == 5 ? 0 : Random.Range(0, 16);
        ColorLayer3 = ColorStyle == 5 ? 0 : Random.Range(0, 16);

        Emblem = Random.Range(1, 24 + 1);

        int rnd = Random.Range(0, 16);
        // A roll equal to the layer 1 color becomes 15 - roll, so 4 becomes 11, and the emblem
        // never shares layer 1's color.
        ColorEmblem = ColorLayer1 == rnd ? Mathf.Clamp(15 - rnd, 0, 15) : rnd;
    }
}
