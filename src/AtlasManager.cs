/*
 * Holds an inspector-assigned UIAtlas array and defines no behaviour of its own.
 */
using UnityEngine;

public class AtlasManager : MonoBehaviour 
{
    [SerializeField]
    private UIAtlas[] m_Atlases;
}
