/*
 * Prints each CommandResponse and decides what follows it. Lines not marked final are only
 * printed. After a final one, an interactive session reads the next command and sends it to the
 * actor that sent the response, while a single-shot run terminates the actor system. Connect
 * failures and closed connections print a message naming the node, then terminate.
 */
using System;
using System.Net;
using Akka.Actor;
using Akka.IO;
using Petabridge.Cmd.Client.Transport;

namespace Petabridge.Cmd.Client.Handler
{
    /// <summary>
    /// Prints responses and, in an interactive session, reads the next command from standard input.
    /// </summary>
    public sealed class ConsoleHandlerActor : ReceiveActor
    {
        private readonly StartupConfig _config;

        public ConsoleHandlerActor(EndPoint nodeEp, bool singleShot)
        {
            _config = new StartupConfig(nodeEp, !singleShot);
            Receive<CommandResponse>(response =>
            {
                Console.WriteLine(response.Msg);
                if (!response.Final)
                    return;
                if (_config.InteractiveMode)
                    ReadCommand(Sender);
                else
                    Context.System.Terminate();
            });
            Receive<Tcp.CommandFailed>(_ => Exit("err: unable to connect to [" + _config.NodeAddr + "]"));
            Receive<Tcp.ConnectionClosed>(_ => Exit("connection to [" + _config.NodeAddr + "] closed"));
        }

        private void ReadCommand(IActorRef handler)
        {
            string line;
            do
            {
                Console.Write("minera> ");
                line = Console.ReadLine()?.Trim();
            } while (line == "");

            // ReadLine gives null at the end of input, which ends the session just like exit;
            // blank lines were already prompted for again by the loop above.
            if (line == null || line == "exit")
                Context.System.Terminate();
            else
                handler.Tell(new RawCmd(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)));
        }

        private void Exit(string message)
        {
            Console.WriteLine(message);
            Context.System.Terminate();
        }
    }
}
