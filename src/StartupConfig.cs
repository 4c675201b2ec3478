/*
 * Holds the startup state and the console text shown before a session. StartupConfig pairs the
 * target endpoint with an interactive-mode flag. StartupData prints the splash banner and the
 * usage help, and exposes a version string and a window title, both taken from the assembly's file
 * version.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using Petabridge.Cmd.Client.Transport;

namespace Petabridge.Cmd.Client
{
    /// <summary>
    /// Used to indicate where minera should connect as well as what the user input was
    /// </summary>
    sealed class StartupConfig
    {
        public StartupConfig(EndPoint nodeAddr, bool interactiveMode)
        {
            NodeAddr = nodeAddr;
            InteractiveMode = interactiveMode;
        }

        public EndPoint NodeAddr { get; }

        public bool InteractiveMode { get; }
    }

    static class StartupData
    {
        public static void ShowSplash()
        {
            Console.OutputEncoding = Encoding.UTF8;
            Console.ForegroundColor = ConsoleColor.Cyan;
            Console.WriteLine(@" ____      _        _          _     _            
|  _ \ ___| |_ __ _| |__  _ __(_) __| | __ _  ___ 
| |_) / _ | __/ _` | '_ \| '__| |/ _` |/ _` |/ _ \
|  __|  __| || (_| | |_) | |  | | (_| | (_| |  __/
|_|   \___|\__\__,_|_.__/|_|  |_|\__,_|\__, |\___|
                                       |___/      
");
            Console.ForegroundColor = ConsoleColor.Green;
            Console.WriteLine("petabridge.cmd ({0})", VersionNumber);
            Console.ResetColor();
            // The closing year is the current UTC year at run time, so the range always ends at
            // the year the program runs.
            Console.WriteLine("Copyright 2017 - {0}, Petabridge®.", DateTime.UtcNow.Year);
            Console.WriteLine();
        }

        public static readonly CommandResponse PaletteReady =
            new CommandResponse("Commands downloaded from server. type `help` to see what's available", true);

        public static readonly string VersionNumber = 
            FileVersionInfo.GetVersionInfo(typeof(Program).Assembly.Location).FileVersion;
        
        /// <summary>
        /// Static initializers run in textual order, so VersionNumber is already set here. Moving
        /// this line above it would give just "minera ", because concatenating a null string adds
        /// nothing.
        /// </summary>
        public static readonly string ConsoleWindowTitle = "minera " + VersionNumber;
        
        public static void ShowHelp()
        {
            var helpText = @"minera " + VersionNumber + @"

Usage: minera [host:port]

Options: 
    minera help    Show help

Instructions:

minera will automatically connect to the provided node address and download the list of availabile
instructions supported by the server for this particular host.

The default address for minera is [127.0.0.1:9110], but check with your system administrator.";
            Console.WriteLine(helpText);
        }
    }
}
