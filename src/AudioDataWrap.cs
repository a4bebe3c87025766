/// <summary>
/// How a loaded clip is to be played. A volume of -1 means the stored volume; time is the start
/// offset (with fromPosition) and the lifetime of the sound object.
/// </summary>
public class AudioDataWrap
{
	public float volume = -1f;

	public float pitch = 1f;

	public float time;

	public bool loop;

	public bool fromPosition;

	/// <summary>
	/// Told of the audio source once the clip plays.
	/// </summary>
	public AssignDelegate dlg;
}
