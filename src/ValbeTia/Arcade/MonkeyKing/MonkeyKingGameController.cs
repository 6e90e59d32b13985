// Project class (was missing): runs the MonkeyKing rounds against the game service (login, game, bet, result, betinfo) and tells the views.
using System;
using System.Collections;
using System.Collections.Generic;
using OneSDK.StarterPack;
using OneSDK.StarterPack.Net;
using SimpleJSON;
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// Sits on the same object as MonkeyKingViewController. The host (IGameHelper on the object
    /// tagged "GameMetadata") gives the ticket; "login" turns it into a token. Then each round:
    /// "game" reads the open round (Ready with its countdown, or Waiting when none is open yet),
    /// the timer ticks every second down to 0 and then -1 (the spin), "result" gives the stop and
    /// the win (Result), and the view calls GetGame for the next round. "bet" places one icon or
    /// side bet of the open round; "betinfo" gives the statement. Every reply carries Status, 0 on
    /// success; any other status goes to onErrorOccur.
    /// </summary>
    public class MonkeyKingGameController : MonoBehaviour, IGame, IRequester
    {
        public const int STATUS_OK = 0;
        /// <summary>The result of the round is not ready yet (asked again a second later).</summary>
        public const int STATUS_RESULT_NOT_READY = 203;

        public event Action<MonkeyKingGameState, GameData> onStateChanged;
        public event Action<List<GameData.BetHistoryData>> onStatementReady;
        public event Action<int> onTimerTick;
        public event Action<int, bool> onErrorOccur;
        public event Action<GameData> onPlayerDataUpdate;
        public event Action<double> onBetSuccess;

        [SerializeField] private string serviceUrl = string.Empty;
        [SerializeField] private string arcadeId = "MonkeyKing";
        [SerializeField] private string version = "1.0.0";
        /// <summary>Ticket used when the scene has no host object.</summary>
        [SerializeField] private string standaloneTicket = string.Empty;
        [SerializeField] private float waitingRetrySeconds = 2f;

        private IGameHelper gameHelper;
        private GameData gameData = new GameData();
        private MonkeyKingGameState state = MonkeyKingGameState.Waiting;
        private string token = string.Empty;
        private Coroutine timer;
        private readonly Dictionary<string, Action<JSONNode>> pending = new Dictionary<string, Action<JSONNode>>();
        private readonly List<GameData.BetIconData> roundIconBets = new List<GameData.BetIconData>();
        private readonly List<GameData.SideBetData> roundSideBets = new List<GameData.SideBetData>();
        private int clientBetId;

        public GameData CurrentGameData { get { return gameData; } }
        public MonkeyKingGameState State { get { return state; } }
        public bool IsLoggedIn { get { return !string.IsNullOrEmpty(token); } }
        public bool IsBetOpen { get { return state == MonkeyKingGameState.Ready && timer != null; } }
        public List<GameData.BetIconData> RoundIconBets { get { return roundIconBets; } }
        public List<GameData.SideBetData> RoundSideBets { get { return roundSideBets; } }

        private void Awake()
        {
            if (!string.IsNullOrEmpty(serviceUrl))
            {
                MonkeyKingConnectionManager.ServiceUrl = serviceUrl;
            }
        }

        private void Start()
        {
            DoStateWaiting();
            GameObject go = GameObject.FindWithTag("GameMetadata");
            gameHelper = go != null ? go.GetComponent<IGameHelper>() : null;
            if (gameHelper != null)
            {
                // Opened from the lobby, the game service is the game login's URL.
                if (!string.IsNullOrEmpty(gameHelper.GetGameServiceUrl()))
                {
                    MonkeyKingConnectionManager.ServiceUrl = gameHelper.GetGameServiceUrl();
                }
                gameHelper.Init(gameHelper.GetGameIdFromLobby(), this);
            }
            else if (!string.IsNullOrEmpty(standaloneTicket))
            {
                Login(standaloneTicket);
            }
            else
            {
                Debug.LogError("MonkeyKing: no host object and no ticket");
            }
        }

        #region IGame
        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            Login(ticket);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            Login(ticket);
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("MonkeyKing host error " + code + ": " + message);
        }

        public void OnCleanup()
        {
            StopTimer();
            StopAllCoroutines();
        }
        #endregion

        #region Round flow
        public void Login(string ticket)
        {
            LoginConnector connector = new LoginConnector();
            connector.SetParam(new LoginConnector.Request { Version = version, ArcadeID = arcadeId, TicketID = ticket });
            Send(connector, json =>
            {
                token = json["TokenID"].Value;
                gameData.ReadGame(json);
                onPlayerDataUpdate?.Invoke(gameData);
                GetStatement();
                GetGame();
            });
        }

        /// <summary>
        /// Reads the open round; called at the start and by the view after each result.
        /// </summary>
        public void GetGame()
        {
            GameConnector connector = new GameConnector();
            connector.SetParam(new GameConnector.Request { Version = version, ArcadeID = arcadeId, TokenID = token, PlayerTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() });
            Send(connector, json =>
            {
                int previousRound = gameData.roundId;
                gameData.ReadGame(json);
                if (gameData.roundId != previousRound)
                {
                    roundIconBets.Clear();
                    roundSideBets.Clear();
                }
                if (gameData.countdown > 0)
                {
                    ChangeState(MonkeyKingGameState.Ready);
                    StartTimer(gameData.countdown);
                }
                else
                {
                    DoStateWaiting();
                    StartCoroutine(CallLater(waitingRetrySeconds, GetGame));
                }
            });
        }

        public void DoStateWaiting()
        {
            ChangeState(MonkeyKingGameState.Waiting);
        }

        /// <summary>
        /// The view has shown the result: the balance and win go to the panels and the statement
        /// is read again.
        /// </summary>
        public void DoPlayerDataUpdate(GameData data)
        {
            onPlayerDataUpdate?.Invoke(data);
            GetStatement();
        }

        /// <summary>
        /// Places an icon bet (icon 11 to 43) of the open round.
        /// </summary>
        public void PlaceIconBet(int icon, double amount)
        {
            PlaceBet(new GameData.BetIconData { Icon = icon, Amount = amount }, null);
        }

        /// <summary>
        /// Places a side bet ("B", "T" or "P") of the open round.
        /// </summary>
        public void PlaceSideBet(string type, double amount)
        {
            PlaceBet(null, new GameData.SideBetData { Type = type, Amount = amount });
        }

        private void PlaceBet(GameData.BetIconData iconBet, GameData.SideBetData sideBet)
        {
            BetConnector connector = new BetConnector();
            connector.SetParam(new BetConnector.Request
            {
                Version = version,
                ArcadeID = arcadeId,
                TokenID = token,
                RoundID = gameData.roundId,
                ClientID = ++clientBetId,
                BetIcon = iconBet != null ? new List<GameData.BetIconData> { iconBet } : new List<GameData.BetIconData>(),
                SideBet = sideBet != null ? new List<GameData.SideBetData> { sideBet } : new List<GameData.SideBetData>()
            });
            Send(connector, json =>
            {
                if (iconBet != null)
                {
                    roundIconBets.Add(iconBet);
                }
                if (sideBet != null)
                {
                    roundSideBets.Add(sideBet);
                }
                gameData.balance = json["Balance"].AsDouble;
                onBetSuccess?.Invoke(gameData.balance);
            });
        }

        private void GetResult()
        {
            ResultConnector connector = new ResultConnector();
            connector.SetParam(new ResultConnector.Request { Version = version, ArcadeID = arcadeId, TokenID = token, RoundID = gameData.roundId });
            Send(connector, json =>
            {
                gameData.ReadResult(json);
                ChangeState(MonkeyKingGameState.Result);
            }, status =>
            {
                if (status != STATUS_RESULT_NOT_READY)
                {
                    return false;
                }
                StartCoroutine(CallLater(1f, GetResult));
                return true;
            });
        }

        public void GetStatement()
        {
            StatementConnector connector = new StatementConnector();
            connector.SetParam(new StatementConnector.Request { Version = version, ArcadeID = arcadeId, TokenID = token });
            Send(connector, json =>
            {
                onStatementReady?.Invoke(GameData.ReadStatement(json["Statement"]));
            });
        }

        private void ChangeState(MonkeyKingGameState newState)
        {
            state = newState;
            onStateChanged?.Invoke(newState, gameData);
        }

        private void StartTimer(int seconds)
        {
            StopTimer();
            timer = StartCoroutine(TickDown(seconds));
        }

        private void StopTimer()
        {
            if (timer != null)
            {
                StopCoroutine(timer);
                timer = null;
            }
        }

        /// <summary>
        /// Ticks the seconds left, then 0, then -1 (the spin starts and the result is asked for).
        /// </summary>
        private IEnumerator TickDown(int seconds)
        {
            for (int left = seconds; left >= 0; left--)
            {
                onTimerTick?.Invoke(left);
                yield return new WaitForSeconds(1f);
            }
            timer = null;
            onTimerTick?.Invoke(-1);
            GetResult();
        }

        private IEnumerator CallLater(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
        #endregion

        #region Requests
        private void Send(BaseConnector connector, Action<JSONNode> onSuccess, Func<int, bool> onStatus = null)
        {
            connector.SetRequester(this);
            pending[connector.Id] = json =>
            {
                int status = json["Status"].AsInt;
                if (status == STATUS_OK)
                {
                    onSuccess(json);
                }
                else if (onStatus == null || !onStatus(status))
                {
                    onErrorOccur?.Invoke(status, true);
                }
            };
            StartCoroutine(connector.Connect());
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
            Action<JSONNode> handler;
            if (!pending.TryGetValue(connectorId, out handler))
            {
                return;
            }
            pending.Remove(connectorId);
            JSONNode json = JSON.Parse(response);
            if (json == null)
            {
                onErrorOccur?.Invoke(500, true);
                return;
            }
            handler(json);
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            pending.Remove(connectorId);
            Debug.LogWarning("MonkeyKing request failed " + code + ": " + message);
            onErrorOccur?.Invoke(code > 0 ? code : 501, true);
        }
        #endregion
    }
}
