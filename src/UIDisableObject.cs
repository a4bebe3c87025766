/*
 * Turns colliders on or off and sends an Enable message to this object and to every descendant
 * whose name appears in m_DisElemetns. The name list is only built in Start. A call that arrives
 * earlier is cached, only the last value is kept, and Start then applies it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * 禁用子节点功能。
 */
[AddComponentMenu("NGUI/Interaction/Disable Object")]
public class UIDisableObject : MonoBehaviour
{

    [SerializeField]
    private string[] m_DisElemetns;


    private List<string> lst;

    bool started = false;

    // 缓存值。
    private bool init_dis = false;
    private bool disable = false;


    private void Disable(bool dis)
    {
        // This object itself is also matched by its name, not only its descendants.
        if (lst.Contains(this.gameObject.name))
        {
            if(this.gameObject.collider != null) this.gameObject.collider.enabled = !dis;
            this.gameObject.SendMessage("Enable",!dis, SendMessageOptions.DontRequireReceiver);
        }

        UpdateChilds(this.gameObject.transform.GetEnumerator(), dis);
    }

    internal void DisableElements(bool dis)
    {

        if (started)
        {
            Disable(dis);

        }
        else
        {
            // 缓存。其他对象调用时，当前对象没有初始化
            this.disable = dis;
            // Marks that a request is pending, so Start replays the cached value once and then
            // clears the flag.
            this.init_dis = true;
        }
        

        
    }

    private void Start()
    {
        lst = new List<string>();

        lst.AddRange(m_DisElemetns);

        started = true;

        // 有缓存。
        if (init_dis)
        {

            init_dis = false;
            Disable(disable);
        }


    }


    /// <summary>
    /// Visits the whole subtree depth first, and the children of a matching node are still checked.
    /// </summary>
    private void UpdateChilds(IEnumerator ie, bool dis)
    {

        while (ie.MoveNext())
        {
            Transform t = ie.Current as Transform;

            // 判断是否包含。
            if (lst.Contains(t.name))
            {
                if (t.collider != null)
                {
                    t.collider.enabled = !dis;
                }

                // Sends the inverse of dis, so disabling sends Enable(false).
                t.SendMessage("Enable", !dis, SendMessageOptions.DontRequireReceiver);
            }

            UpdateChilds(t.GetEnumerator(), dis);
        }
    }
}
