/*
 * Sits between the console actor and the TCP connection to the node. The first decoded line is
 * read as the node's map of two-word command names to descriptions, and every later line goes to
 * the console as a CommandResponse. Typed commands are checked against that map: help and unknown
 * ones are answered locally with a final response, and known ones are written to the node. A
 * command that arrives before the map is held until the map comes in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Akka.Actor;
using Akka.IO;
using Petabridge.Cmd.Client.Transport;

namespace Petabridge.Cmd.Client.Handler
{
    /// <summary>
    /// Owns the connection to the node: downloads its command list, checks and sends commands,
    /// and hands every response to the console.
    /// </summary>
    public sealed class ClientHandlerActor : ReceiveActor
    {
        private readonly IActorRef _consoleActor;
        private readonly LineFraming _framing = new LineFraming();
        private IActorRef _connection;
        private Dictionary<string, string> _commands;
        /// <summary>
        /// Only the latest command received before the map arrives is kept; a second one replaces
        /// the first.
        /// </summary>
        private RawCmd _held;

        public ClientHandlerActor(IActorRef consoleActor, bool singleShot)
        {
            _consoleActor = consoleActor;
            Receive<Tcp.Connected>(_ =>
            {
                // Sender here is the connection actor, and Register makes this actor the receiver
                // of its data.
                _connection = Sender;
                _connection.Tell(new Tcp.Register(Self));
            });
            Receive<Tcp.Received>(received =>
            {
                foreach (var line in _framing.Decode(received.Data))
                {
                    // Until the map is set, the next decoded line is taken as the map rather than
                    // as a response.
                    if (_commands != null)
                    {
                        _consoleActor.Tell(JsonSerializer.Deserialize<CommandResponse>(line));
                        continue;
                    }
                    // The host sends its command list first.
                    _commands = JsonSerializer.Deserialize<Dictionary<string, string>>(line);
                    if (_held != null)
                        Run(_held);
                    else if (!singleShot)
                        _consoleActor.Tell(StartupData.PaletteReady);
                }
            });
            Receive<RawCmd>(cmd =>
            {
                if (_commands == null)
                    _held = cmd;
                else
                    Run(cmd);
            });
            Receive<Tcp.CommandFailed>(failed => _consoleActor.Tell(failed));
            Receive<Tcp.ConnectionClosed>(closed => _consoleActor.Tell(closed));
        }

        private void Run(RawCmd cmd)
        {
            if (cmd.Args[0] == "help")
            {
                var list = _commands.Select(c => c.Key + "  " + c.Value);
                _consoleActor.Tell(new CommandResponse(string.Join(Environment.NewLine, list), true));
            }
            else if (cmd.Args.Length < 2 || !_commands.ContainsKey(cmd.Args[0] + " " + cmd.Args[1]))
            {
                // Marked final so the console reads the next command instead of waiting for node
                // output.
                _consoleActor.Tell(new CommandResponse("err: unknown command [" + string.Join(" ", cmd.Args)
                    + "]; type `help` to see what's available", true));
            }
            else
            {
                // For ["node","echo","a"] the key "node echo" is found, and the whole array, extra
                // words included, goes out as one JSON line; the node's replies return through the
                // Received handler.
                _connection.Tell(Tcp.Write.Create(LineFraming.Encode(cmd.Args)));
            }
        }
    }
}
