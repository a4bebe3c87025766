using System;

/// <summary>
/// Base for login steps. Subclasses do their work in Process, and the stored mail and password
/// start empty.
/// </summary>
internal abstract class LoginCommand
{
	protected StartupScreen m_ScreenInit;
	protected string init_mail;
	protected string init_pass;

	public abstract void Process();

	public LoginCommand(StartupScreen init)
	{
		init_mail = string.Empty;
		init_pass = string.Empty;
		m_ScreenInit = init;
	}

	/// <summary>
	/// The login reply goes back to the start screen, which opens the first screen.
	/// </summary>
	protected virtual void OnInitResult(object sender, EventArgs e)
	{
		m_ScreenInit.OnLoginResult(sender, e);
	}
}
