/*
 * Serializable holder for a current and a last EScreenID.
 */
using UnityEngine;

[System.Serializable]
public class ScreenCurrLastPair
{
    public EScreenID m_ScreenCurr;
    public EScreenID m_ScreenLast;
}
