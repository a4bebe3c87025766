/*
 * Logs in with the saved mail and password, both trimmed, queuing a login packet whose reply goes
 * to OnInitResult; if either is blank, nothing is sent.
 */
using System;

class AutoLoginCommand : LoginCommand
{
    public AutoLoginCommand(StartupScreen init)
        : base(init)
    {

    }

    public override void Process()
    {
        string password = World.GetSavedPassword().Trim();
        string login = World.GetSavedUserMail().Trim();
        if (login != string.Empty && password != string.Empty)
        {
            ServerHandler.QueuePacketWithCallback(new LoginPacket(login, password), new EventHandler(OnInitResult));
        }
    }
}
