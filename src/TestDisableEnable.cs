/*
 * Enables or disables the collider on this object and on every descendant, and sends each
 * descendant an Enable message with the flag, skipping any child whose name is in the exclusion
 * list together with its whole subtree. Settings come from the inspector or from SetEnable; before
 * Start runs, SetEnable only stores them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestDisableEnable : MonoBehaviour
{
 
    public string[] m_ExcudeNames;
    public bool IsEnable = true;


    private bool m_Inited = false;

    private List<string> m_ExcudeDic;

    private Options Init;

    void Awake()
    {
        m_ExcudeDic = new List<string>();
    }

    // Use this for initialization
    void Start()
    {
        // Without an Options from SetEnable, IsEnable is forced to true and the inspector
        // exclusion names are kept.
        if (Init == null)
        {
            IsEnable = true;
        }
        else
        {
            IsEnable = Init.enabled;
            m_ExcudeNames = Init.items;
        }
        InitDictionary();
        DoIt();
        m_Inited = true;
    }
    

    void DoIt()
    {
        if (collider != null)
        {
            collider.enabled = IsEnable;
        }
        Do(transform.gameObject.transform.GetEnumerator());
    }

    private void InitDictionary()
    {
        if (m_ExcudeDic == null)
        {
            m_ExcudeDic = new List<string>();
        }
        if ((m_ExcudeNames != null) && (m_ExcudeNames.Length > 0))
        {
            m_ExcudeDic.AddRange(m_ExcudeNames);
        }
    }

    internal void SetEnable(Options _wed)
    {
        Init = _wed;
        m_ExcudeNames = Init.items;
        IsEnable = Init.enabled;
        m_ExcudeDic = new List<string>();
        InitDictionary();
        if (m_Inited)
        {
            DoIt();
        }
    }

    private void Do(System.Collections.IEnumerator ie)
    {
        while(ie.MoveNext())
        {
            Transform tr = (Transform)ie.Current;
            if (m_ExcudeDic.Contains(tr.name))
            {
                // Skipping here also skips recursion, so children of an excluded transform keep
                // their state.
                continue;
            }
            
            if (tr.collider != null)
            {
                tr.collider.enabled = IsEnable;
            }
            tr.SendMessage("Enable", IsEnable, SendMessageOptions.DontRequireReceiver);
            Do(tr.GetEnumerator());
        }
    }
}
