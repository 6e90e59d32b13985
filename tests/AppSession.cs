// Test helper: one run of the program as a user gets it (the Player's scene table, scene 0, frames, commands),
// against a lobby service stand-in of its own, with a temp data directory (PlayerPrefs, persistent data).
using System;
using System.IO;
using System.Reflection;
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

        /// <summary>Registers scenes of the test's own after the Player's, on each start.</summary>
        readonly Action registerScenes;

        public AppSession(Action<GameServer.LobbyService> configure = null, Action registerScenes = null)
        {
            this.registerScenes = registerScenes;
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
            // A new start of the program: the lobby's remembered filter tab (static) starts over.
            BriveMex.Game.BaseGameListController.ResetCacheGameFilter();
            // So does the older language manager's locale (static, set by a language change): unset, it follows the
            // language saved in this data folder.
            typeof(ValbeTia.Utils.LanguageManager).GetField("hasLocale", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Engine.SetDataDirectory(DataDir);
            Player.Scenes.Register();
            if (registerScenes != null) registerScenes();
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

        /// <summary>Logs in from the login scene and waits for the lobby.</summary>
        public void LogInToLobby(string id = "demo", string password = "demo123")
        {
            Assert.True(WaitForScene("_newAppLoginMobile"), "login scene not reached, scene is " + SceneName);
            WaitFor(() => false, 0.5f);
            Do("type InputPlayerId " + id);
            Do("type InputPassword " + password);
            Do("click BtnLogin");
            Assert.True(WaitForScene("_newAppLobbyMobile"), "lobby not reached, scene is " + SceneName);
            Assert.True(WaitFor(() => ShownTiles().Count > 0 || Server.Games.Count == 0), "no tiles shown");
        }

        /// <summary>Titles of the game tiles shown in the lobby's game pages, in page order.</summary>
        public System.Collections.Generic.List<string> ShownTiles()
        {
            var titles = new System.Collections.Generic.List<string>();
            foreach (GameObject go in Engine.AllActiveObjects())
            {
                if (IsShownTile(go)) titles.Add(go.transform.Find("Container/Info/Title/Text").GetComponent<Text>().text);
            }
            return titles;
        }

        // A tile of the list in view: faded in, on a built page (the current one or a swipe away) of the page
        // scroller that is in place (not slid away by a filter change).
        static bool IsShownTile(GameObject go)
        {
            if (go.GetComponent<BriveMex.Game.GameRoom>() == null || go.GetComponent<CanvasGroup>().alpha <= 0f) return false;
            UnityEngine.UI.Extensions.HorizontalScrollSnap snap = go.GetComponentInParent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
            return snap != null && Mathf.Abs(snap.transform.localPosition.y) <= 1f;
        }

        /// <summary>Path of the shown game tile with this title.</summary>
        public string TilePath(string title)
        {
            foreach (GameObject go in Engine.AllActiveObjects())
            {
                if (IsShownTile(go) && go.transform.Find("Container/Info/Title/Text").GetComponent<Text>().text == title)
                    return Engine.PathOf(go);
            }
            return null;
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
