/*
 * Serializable pairing of a name, which starts empty, with a UI layer.
 */
using System;

[Serializable]
internal class HideElement
{
    public string name;
    public UiLayer m_Placement;

    public HideElement()
    {
        this.name = string.Empty;
    }
}
