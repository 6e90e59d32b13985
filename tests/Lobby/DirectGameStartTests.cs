// Developer direct game start: a game scene run without the lobby logs in by itself (version, login,
// gamelogin through FakeOpLoginController) and starts the game with the game token; a wrong password never starts it.
using System;
using System.IO;
using BriveMex;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Lobby
{
    public class DirectGameStartTests
    {
        /// <summary>
        /// Keeps what OnInitialize hands over. Ticket stays null until then, so StartGameAlone can
        /// wait on it and a refused start shows as a null Ticket.
        /// </summary>
        class RecordingGame : OneSDK.StarterPack.IGame
        {
            public int Code;
            public string Ticket;
            public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment) { Code = code; Ticket = ticket; }
            public void OnNewTicketArrived(int code, string ticket) { }
            public void OnCleanup() { }
            public void OnError(int code, string message) { }
        }

        /// <summary>
        /// Runs one start from scratch and returns the recorder whether or not a ticket arrived
        /// within the given seconds, so a refusal shows as null data rather than failing here.
        /// </summary>
        static RecordingGame StartGameAlone(string password, float seconds)
        {
            Engine.Reset();
            // Uses a new directory on each call (the "N" GUID is 32 hex digits without dashes), so
            // nothing saved by the first start reaches the second.
            Engine.SetDataDirectory(Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N")));
            Player.Scenes.Register();
            // What a game scene's test helper sets in the editor: the account, the game and the environment.
            GamePropertiesManager.Instance.InitCurrentGameProperties(string.Empty, Configuration.Environment.PROD, "demo", password, "h5-101");
            RecordingGame game = new RecordingGame();
            ValbeTiaGameManager.Instance.Init("h5-101", game);
            // Stops as soon as the ticket is set, or once the given seconds have run.
            Engine.RunUntil(() => game.Ticket != null, seconds);
            return game;
        }

        [Fact]
        public void GameSceneAloneLogsInAndStarts()
        {
            GameServer.LobbyService server = new GameServer.LobbyService();
            Environment.SetEnvironmentVariable("LOBBY_SERVER_URL", server.Start());
            try
            {
                RecordingGame game = StartGameAlone("demo123", 10f);
                Assert.Equal(200, game.Code);
                Assert.False(string.IsNullOrEmpty(game.Ticket));
                // The ticket the game received is the lobby's game-login token.
                Assert.Equal(game.Ticket, ValbeTiaGameManager.Instance.loginGameToken);
                string[] requests = server.Requests();
                Assert.Contains(requests, r => r.StartsWith("GET /mobileservice/app/version"));
                Assert.Contains(requests, r => r == "POST /lobby/login");
                Assert.Contains(requests, r => r == "POST /lobby/gamelogin");

                // Uses the same server as the first start, so its request log holds the requests
                // of both starts.
                RecordingGame refused = StartGameAlone("wrong", 3f);
                Assert.Null(refused.Ticket);
                // Exactly one gamelogin across both starts means the wrong password never got past
                // login.
                Assert.Equal(1, Array.FindAll(server.Requests(), r => r == "POST /lobby/gamelogin").Length);
            }
            finally
            {
                Engine.Reset();
                server.Stop();
                // Cleared so that later tests do not read the URL of this stopped server.
                Environment.SetEnvironmentVariable("LOBBY_SERVER_URL", null);
            }
        }
    }
}
