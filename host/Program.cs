/*
 * Parses the command-line options, then calls Commands.Launch with the prefs file and seed. After
 * that it passes each line from standard input to one Commands instance and writes any non-empty
 * reply at once. It stops when the instance reports Quit or the input ends.
 */
using System;
using System.Globalization;

namespace Host
{
    // Starts the game as a player would and reads the player's commands from standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            int? seed = null;
            string prefs = "PlayerPrefs.txt";

            for (int i = 0; i < args.Length; i++)
            {
                int parsed;
                // The "--seed" option is accepted only if the next argument parses as an
                // invariant-culture integer, so "--seed abc" falls through to the usage error.
                if (args[i] == "--seed" && i + 1 < args.Length
                    && int.TryParse(args[i + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                {
                    seed = parsed;
                    i++;
                }
                else if (args[i] == "--prefs" && i + 1 < args.Length)
                {
                    // The value is taken as given; a trailing "--prefs" with nothing after it
                    // reaches the usage branch.
                    prefs = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--seed N] [--prefs FILE]");
                    // Any unknown argument exits with code 2 before the game is launched.
                    return 2;
                }
            }

            Commands.Launch(prefs, seed);

            var commands = new Commands();
            string line;
            // Quit is checked before reading, so a command that sets it ends the loop without
            // consuming another line.
            while (!commands.Quit && (line = Console.ReadLine()) != null)
            {
                string output = commands.Execute(line);
                if (!string.IsNullOrEmpty(output))
                {
                    Console.Write(output);
                    // Flushing lets a process reading the pipe see each reply before the next
                    // command is read.
                    Console.Out.Flush();
                }
            }
            return 0;
        }
    }
}
