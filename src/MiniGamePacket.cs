/// <summary>
/// Команда на старт мини игры в батц
/// </summary>
class MiniGamePacket : Packet
{
    internal MiniGamePacket(string result)
        : base()
    {
        // The moves string is sent as given.
        m_form.AddParam("moves", result);
    }

    internal override string GetAddUrl()
    {
        return "tavern/play_mini_game/";
    }

    internal override string GetModelName()
    {
        return "minigame_result";
    }
}
