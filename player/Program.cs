// The start of the game: loads the first scene, then reads one command a line from standard input
// and runs one second of frames after each (see README.md for the commands).
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Host host = Host.Start();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                try
                {
                    host.Execute(line);
                }
                catch (HostException e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            host.Quit();
            return 0;
        }
    }
}
