/// <summary>
/// Screen id, WrapAssignDelegate and cache flag, defaulting to init and true.
/// </summary>
class ScreenRegistration
{
    public EScreenID m_ID = EScreenID.init;
    public WrapAssignDelegate m_WD;
    public bool m_useCache = true;
}
