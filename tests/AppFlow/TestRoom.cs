// Test helper: a game scene of the test's own ("AppFlowTestRoom"), whose game finds the host helper on the object tagged
// GameMetadata and starts its session there (IGameHelper.Init), as the games' GameImpl classes do; it keeps what the host tells it.
using System.Collections.Generic;
using OneSDK.StarterPack;
using UnityEngine;
using UnityEngine.StandIn;

namespace Tests.AppFlow
{
    public class TestRoom : MonoBehaviour, IGame
    {
        public const string Scene = "AppFlowTestRoom";
        public const int Index = 990;

        public static TestRoom Current;
        public IGameHelper Helper;
        public readonly List<string> Tickets = new List<string>();
        public int Initialized;
        public bool CleanedUp;

        public static void Register()
        {
            Engine.RegisterScene(Index, Scene, () => new GameObject("TestRoom").AddComponent<TestRoom>());
        }

        /// <summary>A lobby game opening this scene, whose server accepts the tickets the lobby hands it.</summary>
        public static GameServer.LobbyGame Game(List<string> accepted, double? balance = null)
        {
            return new GameServer.LobbyGame
            {
                Id = "t-900",
                Title = "Test Room",
                Scene = Scene,
                Category = 0,
                IsHot = true,
                Url = "http://127.0.0.1:9/test-room",
                OnGameLogin = (token, playerId, amount) => accepted.Add(token),
                BalanceOf = playerId => balance,
            };
        }

        void Start()
        {
            Current = this;
            Helper = GameObject.FindWithTag("GameMetadata").GetComponent<IGameHelper>();
            Helper.Init("t-900", this);
        }

        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            Initialized++;
            Tickets.Add(ticket);
        }

        public void OnNewTicketArrived(int code, string ticket) { Tickets.Add(ticket); }
        public void OnError(int code, string message) { }
        public void OnCleanup() { CleanedUp = true; }
    }
}
