/// <summary>
/// Packet that posts the given level as the level parameter to kettle/buy_book/, with model name
/// recipes.
/// </summary>
class RecipeBuyPacket : Packet
{
    internal RecipeBuyPacket(int lvl)
        : base()
    {
        m_form.AddParam("level", lvl);
    }

    internal override string GetAddUrl()
    {
        return "kettle/buy_book/";
    }

    internal override string GetModelName()
    {
        return "recipes";
    }
}
