/*
 * Fills the tutorial pane for a step: it shows one of its panels, writes the step's text and
 * texture into it and places the pane at the step's window position. A close click sends CreateDlg
 * to the tutorial root object, which opens a dialog whose Yes button resets the tutorial.
 */
using UnityEngine;

public class TutorPane : MonoBehaviour
{
    [SerializeField]private Transform[] m_panels;    // ссыли на объекты содержащие текст на пустом паролном или текстуру с соосбщением и пустой карман
    public int m_CurrentPanel;                       // индекс текущего активного элемента  0- это пулная панель, 1-панелька без кармана.
    void Start()
    {
        m_CurrentPanel = 0;
    }

    void OnCloseTutorClick()
    {
        var go = GameObject.Find(ScreenOptions.TutorialRootName());
        if (go != null)
            go.SendMessage("CreateDlg");
    }

    void UpdateConfig(int index)
    {
        m_CurrentPanel = index;
    }

    void Update()
    {
    }

    internal void Init(ElementTutorial et)
    {
        if( this == null)
            return;
        
        if (transform != null)
        {
            m_CurrentPanel = 0;
            var panel = m_panels[0];
            // An out-of-range CurrentPanel falls back to panel 0; with two panels, a CurrentPanel
            // of 2 shows panel 0.
            if (m_panels.Length > et.CurrentPanel)
            {
                m_CurrentPanel = et.CurrentPanel;
                panel = m_panels[et.CurrentPanel];
            }

            NGUITools.SetActiveTransform(m_panels, m_CurrentPanel);

            // new label
            var labelNew = panel.GetComponentInChildren<UILabel>() as UILabel;
            labelNew.text = et.GetText();

            var tex = panel.GetComponentInChildren<UITexture>() as UITexture;
            tex.TextureName = et.m_TextureName;

            // x and y come from m_WndPosPrcnt as given, while z is kept so the pane stays at its
            // depth.
            Vector3 pos = new Vector3(et.m_WndPosPrcnt.x, et.m_WndPosPrcnt.y, transform.localPosition.z);

            transform.localPosition = pos;
        }
    }
}
