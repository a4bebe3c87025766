/// <summary>
/// Pairs a message string with a time value and has no behaviour.
/// </summary>
class TimedMessage
{
	internal float time;

	internal string Message;

	public TimedMessage()
	{
	}
}
