/// <summary>
/// Data for one balloon button: alignment (centred by default), text, buy and disable flags, id.
/// </summary>
class BalloonButtonInfo
{
    public BallonCorner.ECornerAlign m_Align = BallonCorner.ECornerAlign.centr;
    public string m_text = string.Empty;
    public bool m_ShowBuyBtn;
    public int id;
    public bool m_DisableBtn;
}
