// The start: sets the data directory, registers the scenes, starts the stand-in servers, loads scene 0 and runs frames,
// taking commands from standard input one a line (run on the frame thread between frames).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Each way out of the loop (engine quit, quit command, end of input) falls through to
        /// PlayerPrefs.Save and returns 0.
        /// </summary>
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("PLAYER_DATA");
            if (string.IsNullOrEmpty(data)) data = "PlayerData";
            Engine.SetDataDirectory(data);

            // Scenes are registered and StartServers has set LOBBY_SERVER_URL before scene 0 is
            // loaded.
            Scenes.Register();
            Scenes.StartServers();
            SceneManager.LoadScene(0);

            BlockingCollection<string> input = new BlockingCollection<string>();
            // Console.ReadLine blocks, so this thread feeds lines into the queue and the frame
            // loop only polls it; end of input or a read error ends in CompleteAdding.
            Thread reader = new Thread(() =>
            {
                string line;
                try
                {
                    while ((line = Console.ReadLine()) != null) input.Add(line);
                }
                catch (Exception) { }
                input.CompleteAdding();
            });
            // A background thread still waiting in ReadLine does not keep the process alive after
            // Main returns.
            reader.IsBackground = true;
            reader.Start();

            Stopwatch sw = Stopwatch.StartNew();
            while (!Engine.QuitRequested)
            {
                string line;
                // A command takes the place of a frame, and continue comes straight back here, so
                // a burst of queued lines all runs before the next Step.
                if (input.TryTake(out line))
                {
                    string output = Commands.Execute(line);
                    if (!string.IsNullOrEmpty(output))
                    {
                        Console.Out.WriteLine(output);
                        Console.Out.Flush();
                    }
                    if (Commands.QuitCommanded) break;
                    continue;
                }
                // IsCompleted is true only after CompleteAdding and once the queue is empty, so
                // every line read has already run.
                if (input.IsCompleted) break;
                double start = sw.Elapsed.TotalMilliseconds;
                Engine.Step();
                // Pads each frame to about 16.67 ms: a Step of 5 ms leaves 11.67, and the cast
                // makes that an 11 ms sleep; 1 ms or less left means no sleep.
                double left = 1000.0 / 60.0 - (sw.Elapsed.TotalMilliseconds - start);
                if (left > 1) Thread.Sleep((int)left);
            }
            PlayerPrefs.Save();
            return 0;
        }
    }
}
