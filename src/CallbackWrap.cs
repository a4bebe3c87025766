/// <summary>
/// Click delegate together with a state object stored beside it.
/// </summary>
class CallbackWrap
{
    internal GUIJalrizo.ElementBase.ClickEventDelegate Handler;
    internal object CallbackState;
}
