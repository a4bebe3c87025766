/*
 * Builds a player/register/ request from the account mail, password, device id and locale. It then
 * adds hardware and system fields read from Unity's SystemInfo. The request is sent without the
 * screen id and names the user and current_user models.
 */
using UnityEngine;

internal class RegisterUserPacket : Packet
{
    protected override bool IsSendScreenId()
    {
        return false;
    }

    internal override string GetModelName()
    {
        return "user;current_user";
    }

    internal override string GetAddUrl()
    {
        return "player/register/";
    }

    internal RegisterUserPacket(string mail, string pass, string uid, string locale)
        : base()
    {
        // The locale is logged through Debug.LogError only when World.UseDebugLog is set.
        if (World.UseDebugLog)
        {
            Debug.LogError("PacketRegisterUser PacketRegisterUser " + locale);
        }

        this.m_form.AddParam("locale", locale);
        this.m_form.AddParam("mail", mail);
        this.m_form.AddParam("password", pass);
        this.m_form.AddParam("device_ID", uid);
        // sc_id is always sent as 10 for this request.
        int scId = 10;
        this.m_form.AddParam("sc_id", scId.ToString());
        this.m_form.AddParam("deviceModel", SystemInfo.deviceModel);
        this.m_form.AddParam("graphicsDeviceID", SystemInfo.graphicsDeviceID);
        this.m_form.AddParam("graphicsDeviceName", SystemInfo.graphicsDeviceName);
        this.m_form.AddParam("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
        this.m_form.AddParam("graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID);
        this.m_form.AddParam("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
        // Integer values use the int overload of AddParam, which skips any key that is already
        // present.
        this.m_form.AddParam("graphicsMemorySize", SystemInfo.graphicsMemorySize);
        this.m_form.AddParam("graphicsPixelFillrate", SystemInfo.graphicsPixelFillrate);
        this.m_form.AddParam("graphicsShaderLevel", SystemInfo.graphicsShaderLevel);
        this.m_form.AddParam("operatingSystem", SystemInfo.operatingSystem);
        this.m_form.AddParam("processorCount", SystemInfo.processorCount);
        this.m_form.AddParam("processorType", SystemInfo.processorType);
        // Boolean capabilities are sent as 1 or 0.
        this.m_form.AddParam("supportsImageEffects", SystemInfo.supportsImageEffects ? 1 : 0);
        this.m_form.AddParam("supportsRenderTextures", SystemInfo.supportsRenderTextures ? 1 : 0);
        this.m_form.AddParam("supportsShadows", SystemInfo.supportsShadows ? 1 : 0);
        this.m_form.AddParam("supportsVertexPrograms", SystemInfo.supportsVertexPrograms ? 1 : 0);
        int memorySize = SystemInfo.systemMemorySize;
        this.m_form.AddParam("systemMemorySize", memorySize.ToString());
    }
}
