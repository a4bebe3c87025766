/*
 * Request to shop/regenerate/ with no parameters of its own, naming only the merchant model.
 */
using UnityEngine;

internal class RegenerateMerchantPacket : Packet
{
    internal override string GetAddUrl()
    {
        return "shop/regenerate/";
    }

    internal override string GetModelName()
    {
        return "merchant";
    }
}
