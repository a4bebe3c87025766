using System;

partial class MailLoginCommand : LoginCommand
{
    public MailLoginCommand(StartupScreen init)
        : base(init)
    {

    }

    /// <summary>
    /// With a blank saved password this logs in by mail with an empty password (a guest login,
    /// which gives a temporary character).
    /// </summary>
    public override void Process()
    {
        string password = World.GetSavedPassword();
        string savedMail = World.GetSavedUserMail().Trim();
        string mail = World.GetUserMail().Trim();
        if (string.IsNullOrEmpty(password.Trim()))
        {
            init_mail = mail;
            init_pass = string.Empty;
            ServerHandler.QueuePacketWithCallback(new LoginPacket(init_mail, init_pass), new EventHandler(OnInitResult));
        }
        else
        {
            // If the current mail differs from the saved one, the saved mail is sent with the
            // saved password.
            if (mail != savedMail)
            {
                init_mail = savedMail;
            }
            else
            {
                init_mail = mail;
            }
            init_pass = password;
            ServerHandler.QueuePacketWithCallback(new LoginPacket(init_mail, init_pass), new EventHandler(OnInitResult));
        }
    }
}
