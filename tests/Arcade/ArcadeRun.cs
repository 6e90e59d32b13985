// Test helper: the arcade part's scenes as a user gets them: a fresh engine with the Player's scene table and the arcade servers, one game scene loaded directly (as if opened from the lobby's tile).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Tests.Arcade
{
    public sealed class ArcadeRun : IDisposable
    {
        readonly string dataDir;

        /// <param name="beforeLoad">runs once the servers are up, before the scene loads (server settings)</param>
        public ArcadeRun(string scene, Action beforeLoad = null)
        {
            dataDir = Path.Combine(Path.GetTempPath(), "arcade-test-" + Guid.NewGuid().ToString("N"));
            Engine.Reset();
            Engine.SetDataDirectory(dataDir);
            Player.Scenes.Register();
            Player.ArcadeScenes.StartServers(null);
            if (beforeLoad != null) beforeLoad();
            SceneManager.LoadScene(scene);
            Engine.Step();
        }

        public string Scene { get { return Engine.ActiveScene.name; } }

        public bool WaitFor(Func<bool> condition, float seconds = 30f)
        {
            return Engine.RunUntil(condition, seconds);
        }

        public string Do(string commandLine)
        {
            return Player.Commands.Execute(commandLine);
        }

        public bool IsShown(string nameOrPath)
        {
            return Engine.Find(nameOrPath) != null;
        }

        public string TextOf(string nameOrPath)
        {
            GameObject go = Engine.Find(nameOrPath);
            Text text = go == null ? null : go.GetComponent<Text>();
            return text == null ? null : text.text;
        }

        public bool Interactable(string nameOrPath)
        {
            GameObject go = Engine.Find(nameOrPath);
            Selectable s = go == null ? null : go.GetComponent<Selectable>();
            return s != null && s.interactable;
        }

        public void Dispose()
        {
            Engine.Reset();
            Player.ArcadeScenes.StopServers();
            try { Directory.Delete(dataDir, true); } catch (Exception) { }
        }
    }
}
