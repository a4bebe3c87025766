using UnityEngine;

public class InfoBaloonHandler : MonoBehaviour
{
    [SerializeField]
    private UILabel[] m_Labels;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Fills the three labels in fixed order: index 0 name, 1 description, 2 skills; m_Labels needs
    /// at least three entries.
    /// </summary>
    internal void ShowItemDescription(Item.ItemTooltip desc)
    {            
        m_Labels[0].text = desc.name;
        m_Labels[1].text = desc.description;
        m_Labels[2].text = desc.skills;
    }
}
