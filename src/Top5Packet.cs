/*
 * Packet with no added parameters for dragon/top5 with model name top5; IsOwner returns the flag
 * given to the constructor.
 */
using UnityEngine;


/// <summary>
/// Команда на выдачу ТОП5
/// </summary>
class Top5Packet : Packet
{
    bool m_owner;

    /// <summary>
    /// Leaves m_owner false.
    /// </summary>
    internal Top5Packet()
        : base()
    {

    }

    internal Top5Packet(bool owner)
        : base()
    {
        m_owner = owner;
    }

    internal override bool IsOwner()
    {
        return m_owner;
    }

    internal override string GetAddUrl()
    {
        return "dragon/top5";
    }

    internal override string GetModelName()
    {
        return "top5";
    }
}
