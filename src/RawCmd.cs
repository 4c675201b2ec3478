namespace Petabridge.Cmd.Client
{
    /// <summary>
    /// The words of one command, e.g. ["node", "echo", "a"].
    /// </summary>
    public sealed class RawCmd
    {
        public RawCmd(string[] args)
        {
            Args = args;
        }

        public string[] Args { get; }
    }
}
