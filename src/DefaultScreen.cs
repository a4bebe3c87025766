/// <summary>
/// Derives from LevelBase and adds nothing, keeping all inherited behaviour.
/// </summary>
internal class DefaultScreen : LevelBase
{
}
