/// <summary>
/// The guild record's barrack and headquarters levels, and whether the current user leads it.
/// </summary>
partial class FightRecord
{
    /// <summary>
    /// On the self side the level is also pushed into the current user's building levels.
    /// </summary>
    internal void SetBarrackLevel(int value)
    {
        m_Barrack_lvl = value;
        if (m_side == TargetKind.self)
        {
            World.GetCharacter().SetBuildingLevel(EBuildings.guild_barrack.ToString(), value);
        }
    }

    internal void SetHqLevel(int value)
    {
        m_Hq_lvl = value;
        if (m_side == TargetKind.self)
        {
            World.GetCharacter().SetBuildingLevel(EBuildings.guild_hq.ToString(), value);
        }
    }

    /// <summary>
    /// The current user created the guild.
    /// </summary>
    internal bool IsLeader()
    {
        return m_Owner;
    }
}
