// A stand-in for the node-side command host that minera connects to: it serves two commands of
// its own, "node uptime" and "node echo", over minera's line-per-message JSON format.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using Akka.Actor;
using Akka.IO;
using Petabridge.Cmd.Client.Transport;

namespace MineraHost
{
    public static class NodeHost
    {
        /// <summary>
        /// Starts the host on 127.0.0.1 at the given port (0 picks a free one) and returns the
        /// port once it listens.
        /// </summary>
        public static int Start(int port)
        {
            var sys = ActorSystem.Create("minera-host", "akka.loglevel = ERROR");
            var bound = sys.Tcp().Ask<Tcp.Bound>(new Tcp.Bind(sys.ActorOf<HostActor>(),
                new IPEndPoint(IPAddress.Loopback, port)), TimeSpan.FromSeconds(5)).Result;
            return ((IPEndPoint)bound.LocalAddress).Port;
        }

        static void Main(string[] args)
        {
            var port = Start(args.Length > 0 ? int.Parse(args[0]) : 9110);
            Console.WriteLine("listening on 127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    sealed class HostActor : ReceiveActor
    {
        private static readonly Dictionary<string, string> Commands = new()
        {
            ["node uptime"] = "shows the host's actor system and how long it has run",
            ["node echo"] = "sends each word back",
        };

        private readonly Dictionary<IActorRef, LineFraming> _framings = new();

        public HostActor()
        {
            Receive<Tcp.Connected>(_ =>
            {
                _framings[Sender] = new LineFraming();
                Sender.Tell(new Tcp.Register(Self));
                Sender.Tell(Tcp.Write.Create(LineFraming.Encode(Commands)));
            });
            Receive<Tcp.Received>(received =>
            {
                foreach (var line in _framings[Sender].Decode(received.Data))
                    Run(JsonSerializer.Deserialize<string[]>(line));
            });
            Receive<Tcp.ConnectionClosed>(_ => _framings.Remove(Sender));
        }

        private void Run(string[] words)
        {
            var replies = string.Join(" ", words.Take(2)) switch
            {
                "node uptime" => new[] { Context.System.Name + " up " + Context.System.Uptime },
                "node echo" when words.Length > 2 => words.Skip(2).ToArray(),
                "node echo" => new[] { "err: node echo needs words to send back" },
                _ => new[] { "err: unknown command" },
            };
            for (var i = 0; i < replies.Length; i++)
                Sender.Tell(Tcp.Write.Create(LineFraming.Encode(new CommandResponse(replies[i], i == replies.Length - 1))));
        }
    }
}
