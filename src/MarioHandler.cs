/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class MarioHandler : MonoBehaviour
{
    #region Members
    #endregion

    void Start()
    {
    }

    void Update()
    {
    }
}
