/// <summary>
/// Tutorial state flags; Mode starts at UiLayer.invalid and IsVisible starts true.
/// </summary>
class TutorialState
{
    internal bool IsReady;
    internal UiLayer Mode = UiLayer.invalid;
    internal bool IsLocked;
    internal bool IsVisible = true;
    internal bool IsPaused;
}
