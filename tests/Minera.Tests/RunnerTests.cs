/*
 * Runs the minera client end to end against an in-process NodeHost. Console output is captured,
 * and typed input is fed in through redirected standard streams. Each run gets a fresh actor
 * system and must finish within 20 seconds, and its exit code and output are checked.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Akka.Actor;
using MineraHost;
using Petabridge.Cmd.Client;
using Xunit;

namespace Minera.Tests
{
    /// <summary>
    /// Every test that swaps the process-wide console stays in this class, so none run in parallel.
    /// </summary>
    public class RunnerTests
    {
        /// <summary>
        /// Started once for the class; port 0 lets the host pick a free port, and Start blocks
        /// until it is bound.
        /// </summary>
        private static readonly int Port = NodeHost.Start(0);

        private static (int Code, string Output) Run(string input, params string[] args)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(input));
            var system = ActorSystem.Create("test", "akka.loglevel = ERROR");
            var run = Task.Run(() => MineraRunner.RunMinera(system, args));
            Assert.True(run.Wait(TimeSpan.FromSeconds(20)), "minera did not end: " + output);
            system.Terminate().Wait();
            return (run.Result, output.ToString());
        }

        [Fact]
        public void Help_and_bad_address()
        {
            // Each of these argument lists must print the usage text and exit with 0.
            foreach (var args in new[] { new[] { "help" }, new[] { "HELP" }, new string[0] })
            {
                var help = Run("", args);
                Assert.Equal(0, help.Code);
                Assert.Contains("Usage: minera [host:port]", help.Output);
            }
            // Without a colon the address fails to parse, so the run must exit with -1 and an
            // error naming the input.
            var bad = Run("", "nohost");
            Assert.Equal(-1, bad.Code);
            Assert.StartsWith("err: [", bad.Output);
            Assert.Contains("nohost", bad.Output);
        }

        [Fact]
        public void Single_command_prints_each_response()
        {
            var run = Run("", "127.0.0.1:" + Port, "node", "echo", "alpha", "beta");
            // In single-shot mode the host answers with alpha then beta, the last marked final, so
            // the console prints both and terminates.
            Assert.Equal((0, "alpha\nbeta\n"), (run.Code, run.Output));
        }

        [Fact]
        public void Interactive_session_runs_typed_commands_until_exit()
        {
            var output = Run("help\n\nnode echo one\nnope\nexit\n", "localhost:" + Port).Output;
            var expected = new[] { "Commands downloaded", "node uptime  ", "one", "err: unknown command [nope]" };
            var at = 0;
            foreach (var text in expected)
                Assert.True((at = output.IndexOf(text, at)) > 0, text + " missing in order from " + output);
        }

        [Fact]
        public void Refused_connection_is_reported()
        {
            Assert.Contains("err: unable to connect to [127.0.0.1:1]", Run("", "127.0.0.1:1", "node", "uptime").Output);
        }
    }
}
