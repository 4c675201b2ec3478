using System;
using System.Linq;
using Akka.Actor;
using Akka.Configuration;
using Akka.IO;
using Petabridge.Cmd.Client.Handler;
using Petabridge.Cmd.Util;
using static Petabridge.Cmd.Client.StartupData;

namespace Petabridge.Cmd.Client
{
    /// <summary>
    /// The actual "main" part of the MINERA app, exposed as a class we can access from tests.
    /// </summary>
    internal sealed class MineraRunner
    {
        /// <summary>
        /// Runs the client: no arguments or "help" prints usage, one argument opens an interactive
        /// session, and further arguments are sent as a single command. Returns -1 when the
        /// address cannot be parsed or the client cannot start.
        /// </summary>
        public static int RunMinera(ActorSystem sys, string[] args)
        {
            string originalTitle = null;
            var setTitle = OperatingSystem.IsWindows(); // Console.Title can only be read on Windows

            if (setTitle)
            {
                // Saved so every exit path below can put the caller's title back.
                originalTitle = Console.Title;
                Console.Title = ConsoleWindowTitle;
            }
            if (args.Length >= 1)
            {
                if (args[0].ToLowerInvariant().Equals("help"))
                {
                    ShowHelp();
                    if (setTitle)
                        Console.Title = originalTitle;
                    return 0;
                }

                System.Net.EndPoint nodeEp = null;

                try
                {
                    nodeEp = EndpointParser.Parse(args[0]);
                }
                catch (ArgumentException ex)
                {
                    Console.WriteLine("err: [{0}]", ex.Message);
                    // This early return skips the restore at the end, so the title is reset here.
                    if (setTitle)
                        Console.Title = originalTitle;
                    return -1;
                }
                

                if (setTitle)
                {
                    Console.Title = ConsoleWindowTitle + " [" + args[0] + "]";
                }

                try
                {
                    RawCmd singleShot = null;
                    if (args.Length >= 2)
                    {
                        // Everything after the address is one command, e.g. "minera host:9110
                        // cluster show" sends ["cluster", "show"].
                        singleShot = new RawCmd(args.Skip(1).ToArray());
                    }
                    else
                    {
                        ShowSplash();
                    }

                    // Tests can pass their own system; only when none is given is a quiet client
                    // system created here.
                    if (sys == null)
                    {
                        sys = ActorSystem.Create("mineraClient",
                            ConfigurationFactory.ParseString("akka.loglevel = ERROR"));
                    }

                    var consoleActor =
                        sys.ActorOf(
                            Props.Create(() => new ConsoleHandlerActor(nodeEp, singleShot != null)), "console");
                    var handler = sys.ActorOf(
                        Props.Create(() => new ClientHandlerActor(consoleActor, singleShot != null)), "minera-handler");

                    // The handler is named as sender so the TCP layer reports the connection
                    // result to it. The connect attempt times out after 5 seconds.
                    sys.Tcp().Tell(new Tcp.Connect(nodeEp, timeout: TimeSpan.FromSeconds(5), pullMode: false), handler);

                    if (singleShot != null)
                    {
                        // Sent after the connect request, so the handler can hold the command
                        // until the connection and command list are ready.
                        handler.Tell(singleShot);
                    }

                    // Blocks until an actor shuts the system down; without this the process would
                    // exit right away.
                    sys.WhenTerminated.Wait();
                }
                catch (Exception ex)
                {
                    // Failures after parsing (actor system, actors, connect) are errors too.
                    Console.WriteLine("err: [{0}]", ex.Message);
                    if (setTitle)
                        Console.Title = originalTitle;
                    return -1;
                }
            }
            else
            {
                ShowHelp();
            }

            if (setTitle)
            {
                Console.Title = originalTitle;
            }

            return 0;
        }
    }
}
