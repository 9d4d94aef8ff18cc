using System;
using System.IO;
using UnityEngine;

namespace Host
{
    // The start: `dotnet run --project host [-- --scene NAME] [--map cloud] [--data DIR]`, then commands on standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = null;
            bool cloud = false;
            string data = Path.Combine(AppContext.BaseDirectory, "PersistentData");
            // Arguments are read in pairs, so a trailing flag without a value is ignored and an
            // unknown flag also skips the word after it.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--scene")
                    scene = args[i + 1];
                else if (args[i] == "--map")
                    cloud = args[i + 1] == "cloud";
                else if (args[i] == "--data")
                    data = args[i + 1];
            }
            GameHost.Boot(data, scene, cloud);
            string line;
            // Stops at end of input or once the engine reports it has quit.
            while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
                Console.Write(GameHost.Execute(line));
            Engine.Quit();
            return 0;
        }
    }
}
