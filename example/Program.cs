// The start: does Unity's part for the game's scripts. It registers the scenes, loads WelcomeScene, runs the player loop
// on the real clock and reads the player's console commands from standard input.
//   dotnet run --project example -- [--platform Android|IPhonePlayer|WindowsEditor] [--data DIR] [--hosts FILE] [--server] [--location LAT,LON,AREACODE]
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace GameStart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string hosts = Path.Combine(AppContext.BaseDirectory, "hosts");
            bool withServer = false;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : "";
                switch (args[i])
                {
                    case "--platform": Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value); i++; break;
                    case "--data": Engine.DataPath = Path.GetFullPath(value); i++; break;
                    case "--hosts": hosts = value; i++; break;
                    case "--server": withServer = true; break;
                    case "--location":
                        string[] p = value.Split(',');
                        Engine.Latitude = float.Parse(p[0]);
                        Engine.Longitude = float.Parse(p[1]);
                        if (p.Length > 2) Engine.Areacode = p[2];
                        i++;
                        break;
                }
            }
            Hosts.Load(hosts);
            if (withServer)
            {
                Uri game = Hosts.Rewrite(new Uri("ws://app.release.game.example:1234/"), out _);
                StandIn.StandInServer.Start(game.Port, Engine.Print);
            }
            Run(new GameConsole(Console.In));
            return 0;
        }

        /// <summary>The player loop: a frame about every 16 ms, the console's commands between frames.</summary>
        public static void Run(GameConsole console)
        {
            Scenes.Register();
            Engine.LoadFirstScene("WelcomeScene");
            Stopwatch clock = Stopwatch.StartNew();
            while (!console.Quit)
            {
                long start = clock.ElapsedMilliseconds;
                Engine.Frame();
                console.Step();
                long spent = clock.ElapsedMilliseconds - start;
                if (spent < 16) Thread.Sleep((int)(16 - spent));
            }
        }
    }
}
