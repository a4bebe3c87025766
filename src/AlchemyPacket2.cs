class AlchemyPacket2 : Packet
{
    internal AlchemyPacket2()
        : base()
    {
    }

    /// <summary>
    /// Alchemy request with no form fields.
    /// </summary>
    internal override string GetAddUrl()
    {
        return "shrooms_cave/alchemy/";
    }

    internal override string GetModelName()
    {
        return "alchemy";
    }
}
