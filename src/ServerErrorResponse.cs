/// <summary>
/// An error reply as the packet callbacks get it: the server's error code, the data that goes
/// with it and the kind of error.
/// </summary>
internal class ServerErrorResponse
{
	internal int ErrorCode;

	internal object Data;

	internal ERROR_TYPE ErrorType;
}
