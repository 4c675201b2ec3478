using Akka;
using Akka.Actor;
using Akka.Configuration;
using Akka.IO;
using Petabridge.Cmd.Client.Handler;
using Petabridge.Cmd.Util;

namespace Petabridge.Cmd.Client
{
    class Program
    {
        /// <summary>
        /// The exit code is the value returned by RunMinera.
        /// </summary>
        static int Main(string[] args)
        {
            // Passing null makes the runner create its own actor system.
            return MineraRunner.RunMinera(null, args);
        }
    }
}
