/// <summary>
/// Sender and arguments of a click; both start as null.
/// </summary>
class CallbackArgs
{
    internal object ClickSender;
    internal object ClickArgs;
}
