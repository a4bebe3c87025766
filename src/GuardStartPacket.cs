/*
 * Packet aimed at guard/start/ whose model name covers current_user and user.
 */
using GUIJalrizo;

class GuardStartPacket : Packet
{
    internal GuardStartPacket(int fieldType, int periodType, int page)
    {
      
    }

    internal override string GetAddUrl()
    {
        return "guard/start/";
    }

    internal override string GetModelName()
    {
        return "current_user;user";
    }
}
