/// <summary>
/// Starts in the waiting state; dlg is false until it is set.
/// </summary>
class DialogWaitState
{
    public bool wait = true;
    public bool dlg;
}
