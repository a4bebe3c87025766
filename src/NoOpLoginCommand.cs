/// <summary>
/// Login command whose Process does nothing, so no packet is sent.
/// </summary>
class NoOpLoginCommand : LoginCommand
{
    public NoOpLoginCommand(StartupScreen init)
        : base(init)
    {

    }

    public override void Process()
    {
    }
}
