/// <summary>
/// Login error codes the hero creation screen checks in a ServerErrorResponse.
/// </summary>
internal static class PacketType
{
	internal const int GU_ACCOUNT_ACCESS_DENIED = (int)ServerErrorCode.GLOBAL_USER_NOT_FOUND;

	internal const int GU_AUTHENTICATION_FAILED = (int)ServerErrorCode.AUTHORIZATION_USER_NOT_EXISTS;
}
