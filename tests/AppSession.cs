// Test helper: one run of the program as a user gets it (the Player's scene table, scene 0, frames, commands),
// against a lobby service stand-in of its own, with a temp data directory (PlayerPrefs, persistent data).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class AppSession : IDisposable
    {
        public readonly GameServer.LobbyService Server;
        public readonly string DataDir;

        public AppSession(Action<GameServer.LobbyService> configure = null)
        {
            DataDir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
            Server = new GameServer.LobbyService();
            if (configure != null) configure(Server);
            Environment.SetEnvironmentVariable("LOBBY_SERVER_URL", Server.Start());
            Start();
        }

        /// <summary>Starts the app (again): a fresh engine over the same data directory, scene 0 loaded.</summary>
        public void Start()
        {
            Engine.Reset();
            Engine.SetDataDirectory(DataDir);
            Player.Scenes.Register();
            SceneManager.LoadScene(0);
            Engine.Step();
        }

        public string SceneName { get { return Engine.ActiveScene.name; } }

        public bool WaitFor(Func<bool> condition, float seconds = 20f)
        {
            return Engine.RunUntil(condition, seconds);
        }

        public bool WaitForScene(string name, float seconds = 20f)
        {
            return Engine.RunUntil(() => SceneName == name, seconds);
        }

        public void Do(string commandLine)
        {
            Player.Commands.Execute(commandLine);
        }

        /// <summary>Text of the active object at this name or path, or null when it is not shown.</summary>
        public string TextOf(string nameOrPath)
        {
            GameObject go = Engine.Find(nameOrPath);
            if (go == null) return null;
            Text text = go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>();
            return text == null ? null : text.text;
        }

        /// <summary>Text held by the input field at this name or path.</summary>
        public string InputText(string nameOrPath)
        {
            GameObject go = Engine.Find(nameOrPath);
            InputField input = go == null ? null : go.GetComponent<InputField>();
            return input == null ? null : input.text;
        }

        public bool IsShown(string nameOrPath)
        {
            return Engine.Find(nameOrPath) != null;
        }

        public int RequestCount(string pathPrefix)
        {
            return Array.FindAll(Server.Requests(), r => r.Substring(r.IndexOf(' ') + 1).StartsWith(pathPrefix, StringComparison.Ordinal)).Length;
        }

        public void Dispose()
        {
            Engine.Reset();
            Server.Stop();
            Environment.SetEnvironmentVariable("LOBBY_SERVER_URL", null);
            try { Directory.Delete(DataDir, true); } catch (Exception) { }
        }
    }
}
