/*
 * Request to tavern/skip_quest/ with no parameters of its own, naming the fight_log model.
 */
using UnityEngine;

internal class SkipQuestPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "tavern/skip_quest/";
    }

    internal override string GetModelName()
    {
        return "fight_log";
    }
}
