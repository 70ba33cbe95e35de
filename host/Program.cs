/*
 * Turns the command-line flags into a platform and a save folder, and builds a GameHost with them.
 * It then feeds each line of standard input to the host and prints every line it answers.
 */
using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project host -- [--platform Android|IPhonePlayer|LinuxPlayer] [--data DIR]
    /// Reads commands, one a line, until quit or the end of the input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] pArgs)
        {
            RuntimePlatform lPlatform = RuntimePlatform.LinuxPlayer;
            // By default the save folder is "save" under the working directory.
            string lData = System.IO.Path.Combine(Environment.CurrentDirectory, "save");
            // Flags are read in pairs. A lone last argument is skipped. A pair that is not
            // --platform with one of the three names, or --data, prints usage and exits with 2.
            for (int i = 0; i + 1 < pArgs.Length; i += 2)
            {
                if (pArgs[i] == "--platform" && (pArgs[i + 1] == "Android" || pArgs[i + 1] == "IPhonePlayer" || pArgs[i + 1] == "LinuxPlayer"))
                {
                    lPlatform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), pArgs[i + 1]);
                }
                else if (pArgs[i] == "--data") { lData = pArgs[i + 1]; }
                else
                {
                    Console.Error.WriteLine("usage: [--platform Android|IPhonePlayer|LinuxPlayer] [--data DIR]");
                    return 2;
                }
            }

            GameHost lHost = new GameHost(lPlatform, lData);
            Console.WriteLine("commands: wait S | press NAME [PARENT] | touch X Y | drag X Y | release X Y | hit A B | key escape | answer yes|no | show [NAME] | quit");
            string lLine;
            // Quit is tested before each read, so a quit command stops at once. The end of input
            // also ends the run, with exit code 0.
            while (!lHost.Quit && (lLine = Console.ReadLine()) != null)
            {
                foreach (string lOut in lHost.Run(lLine)) { Console.WriteLine(lOut); }
            }
            return 0;
        }
    }
}
