namespace Petabridge.Cmd.Client.Transport
{
    /// <summary>
    /// One response line from the host; Final marks the last one for a command.
    /// </summary>
    public sealed class CommandResponse
    {
        public CommandResponse(string msg, bool final)
        {
            Msg = msg;
            Final = final;
        }

        public string Msg { get; }

        public bool Final { get; }
    }
}
