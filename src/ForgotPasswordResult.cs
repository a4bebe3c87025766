using System;

/// <summary>
/// Passed with a failed password reset: the server knows no player with that mail.
/// </summary>
internal class ForgotPasswordResult : EventArgs
{
}
