/// <summary>
/// The hero's look and name as they were when the edit screen opened, so that leaving it can tell
/// whether anything was changed.
/// </summary>
public class BackUpCharacterInfo
{
	internal int UserBodyIndex;
	internal ERace UserRace;
	internal EGender UserGender;
	internal string UserName;
}
