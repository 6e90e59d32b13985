// Project class (was missing): the spin flow of the old slot framework: login restore, spin and free spin requests to the slot server, reel stop, win presentation, auto spin, free spins, re-spins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SimpleJSON;
using UnityEngine;
using BriveMex;
using OneSDK.StarterPack.Net;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using Debug = UnityEngine.Debug;
using FreeSpinRequest = ValbeTia.Net.SlotFreeSpinConnector.FreeSpinRequest;
using SpinRequest = ValbeTia.Net.SlotSpinConnector.SpinRequest;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Drives one slot machine: posts Spin/FreeSpin/PreFreeSpin to the game server, starts the
    /// reels, queues the server's symbols on them, stops them, then presents the result (win
    /// lines, big win, free spins, bonus, re-spin) and hands over to the next spin (auto spin, next
    /// free spin or the spin button). Subclasses (ReelSpinManager, V2, V3, the rooms) say how reels
    /// move and how each feature looks.
    /// </summary>
    public class SpinManager : MonoBehaviour, IRequester
    {
        /// <summary>
        /// Spin, Normal, NormalSpin, Regular and UserInitiated all share the value 0, so they
        /// compare equal and one switch cannot list two of them. Only FreeSpin differs.
        /// </summary>
        public enum Type
        {
            Spin = 0,
            Normal = 0,
            NormalSpin = 0,
            Regular = 0,
            UserInitiated = 0,
            FreeSpin = 1
        }

        /// <summary>
        /// GetReelSymbolsDoAnimation picks the reel animation from this value. Any value other than
        /// FreeSpin and Bonus falls into the jackpot animation.
        /// </summary>
        public enum ReelAnimation
        {
            FreeSpin,
            Bonus,
            Jackpot
        }

        /// <summary>
        /// Values of the server's CurrentMode.
        /// </summary>
        public static class Mode
        {
            /// <summary>
            /// Several names share each value. CheckNextMove compares currentMode with FreeSpin and
            /// Bonus, while other code compares with the literal 0 for the base game.
            /// </summary>
            public const int Normal = 0;
            public const int NormalSpin = 0;
            public const int NormalMode = 0;
            public const int FreeSpin = 1;
            public const int FreeSpinMode = 1;
            public const int Free = 1;
            public const int Bonus = 2;
            public const int BonusPick = 2;
            public const int Special = 3;
            public const int ScatterChoice = 4;
        }

        /// <summary>
        /// The CurrentMode values (SpinMode) under the other names rooms use.
        /// </summary>
        public class SpinMode : ValbeTia.SlotMachine.SpinMode
        {
        }

        public class SpinType : ValbeTia.SlotMachine.SpinMode
        {
        }

        public class ModeType : ValbeTia.SlotMachine.SpinMode
        {
            public const int BaseGame = 0;
            public const int TURBO = 1;
            public const int REVIEW = 2;
        }

        public class SymbolData
        {
            public int symbol;
        }

        public delegate void BonusSpinHandler(GameObject symbol, bool isAppearing);
        public delegate void FreeSpinAnimateHandler();

        /// <summary>
        /// These are static events, so every SpinManager raises them to every listener. A listener
        /// has to unsubscribe itself.
        /// </summary>
        public static event BonusSpinHandler OnBonusSpin;
        public static event FreeSpinAnimateHandler OnFreeSpinAnimate;

        /// <summary>
        /// Shared result state. Server replies fill it, SlotMachineEvent.DoUpdateDisplay pushes it
        /// to the UI, and SlotMachinePBase.ShowBigWin reads totalWin from it.
        /// </summary>
        [HideInInspector]
        public SlotData slotdata = new SlotData();

        public bool inBigWin;
        /// <summary>
        /// Set when a spin or free spin request starts. GetSpinInfo and GetFreeSpinInfo exit at
        /// once while it is true. OnReelStopped waits until it turns false, and on the normal spin
        /// path nothing in this class clears it before then, so a subclass must clear it when its
        /// reels stop or the result is never shown.
        /// </summary>
        public bool inSpinning;
        /// <summary>
        /// True while CheckFreeSpinNextMove waits between free spins. StartSpining refuses to start
        /// while it is set.
        /// </summary>
        public bool inChecking;
        public bool inRespin;
        public bool inJackpot;
        public bool inFreespinBonus;
        public bool enterFreeSpinMode;
        public bool exitFreeSpinMode;
        public bool enterBonusMode;
        public bool exitBonusMode;
        /// <summary>
        /// The server's CurrentMode, overwritten by every login and spin reply. ExitFreeSpinMode
        /// and ExitBonusMode set it back to 0.
        /// </summary>
        public int currentMode;
        /// <summary>
        /// Handle of the running CheckNextMove. OnFinishPlayWinLineAnimation stops it before
        /// starting a new one, so only one next-move decision runs at a time.
        /// </summary>
        public Coroutine freeSpinNextMoveCoroutine;

        protected bool isFreeSpinFromLogin;
        protected int freeType;
        protected int subType;
        protected int totalRetrigger;
        /// <summary>
        /// NextRespin of the last reply, stored through SyncReSpinData. A value above 0 makes
        /// CheckNextMove send the request again.
        /// </summary>
        protected int reSpin;
        /// <summary>
        /// TotalFreeSpins minus CurrentFreeSpins, never below 0. With 10 and 7 it is 3.
        /// ContinueNextFreeSpin asks for another free spin only while it is above 0.
        /// </summary>
        protected int remainingFreeSpin;
        protected int addFreeSpins;
        public int totalBonusCount;
        protected int totalFreeSpinIconCount;
        protected int totalWildIcon;
        protected int totalWinOfAKind;
        protected long totalCoinsWin;
        protected Type currentSpinType;
        protected string sessionId;
        protected Coroutine coResultPresentation;
        protected Coroutine coProcessSlotSelectedIcon;
        protected Stopwatch sWatch = new Stopwatch();

        /// <summary>
        /// ProcessWinLines appends to this list and ResetSpinStatus clears it before each request,
        /// so it holds only the lines of the current reply.
        /// </summary>
        protected List<WinningLine> winningLineList = new List<WinningLine>();
        protected List<int> coinsWin = new List<int>();
        /// <summary>The winning lines and their symbol counts, kept beside coinsWin by the rooms that read the wins themselves.</summary>
        protected List<int> line = new List<int>();
        protected List<int> numberOfSymbol = new List<int>();
        /// <summary>
        /// One list per reel (column), indexed [reel][row]. It survives between spins, so
        /// StopReelsAfterError can put back the last symbols shown.
        /// </summary>
        protected List<List<SymbolData>> masterSymbolsList = new List<List<SymbolData>>();

        protected SlotMachineCore currentSlotMachine;
        protected ReelsLineManager reelsLineManager;
        protected GameAudioManager audioMixerManager;
        protected SlotAudioCore currentAudioCore;
        protected SlotSettingManager settingManager;

        protected SlotSpinConnector slotSpinConnector;
        protected SlotFreeSpinConnector slotFreeSpinConnector;
        protected SlotLoginConnector slotLoginConnector;
        protected SlotPreFreeSpinConnector slotPreFreeSpinConnector;

        private int autoSpinCount;
        private bool isQuickSpin;
        /// <summary>
        /// Set by GetSpinInfo and GetFreeSpinInfo. OnRequestSuccess reads it to decide whether a
        /// reply on the spin connector is parsed as a free spin.
        /// </summary>
        private Type requestedSpinType;

        public int AutoSpinCount
        {
            get { return autoSpinCount; }
            set { autoSpinCount = value; }
        }

        public bool IsQuickSpin
        {
            get { return isQuickSpin; }
            set { isQuickSpin = value; }
        }

        /// <summary>
        /// The slot id of this game (the room number), as the server knows it.
        /// </summary>
        public string GameId
        {
            // It is empty when no machine was found. SpinRequestData and FreeSpinRequestData pass
            // it to int.Parse, which throws FormatException on an empty string.
            get { return currentSlotMachine != null ? currentSlotMachine.GameId : string.Empty; }
        }

        public string SessionId
        {
            get { return sessionId; }
        }

        #region Unity

        protected virtual void Awake()
        {
            // The component on this GameObject is looked up first. Otherwise any SlotMachineCore
            // in the scene is used.
            currentSlotMachine = GetComponent<SlotMachineCore>();
            if (currentSlotMachine == null)
            {
                currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            }

            reelsLineManager = GetComponent<ReelsLineManager>();
            if (reelsLineManager == null)
            {
                reelsLineManager = FindObjectOfType<ReelsLineManager>();
            }

            // Each connector is created once and given this object as requester, so all replies
            // come back to OnRequestSuccess or OnRequestFailed and are told apart by connector Id.
            // The pre-free-spin connector is only made in DoPreFreeSpin, so it stays null until
            // then.
            slotSpinConnector = new SlotSpinConnector();
            slotSpinConnector.SetRequester(this);
            slotFreeSpinConnector = new SlotFreeSpinConnector();
            slotFreeSpinConnector.SetRequester(this);
            slotLoginConnector = new SlotLoginConnector();
            slotLoginConnector.SetRequester(this);
        }

        protected virtual void Start()
        {
            // audioMixerManager stays null when AudioManager is unavailable, and every sound
            // helper below checks for that.
            if (AudioManager.IsAvailable)
            {
                audioMixerManager = FindObjectOfType<GameAudioManager>();
            }

            currentAudioCore = FindObjectOfType<SlotAudioCore>();
            settingManager = FindObjectOfType<SlotSettingManager>();
            if (currentSlotMachine != null)
            {
                // totalLines must be set before the first spin, because SpinRequestData sends it.
                slotdata.totalLines = currentSlotMachine.TotalLines();
            }

            // The loop starts at the current count, so lists that already exist are kept and one
            // list per column is guaranteed. With 5 columns and no lists it adds 5 empty ones.
            for (int i = masterSymbolsList.Count; currentSlotMachine != null && i < currentSlotMachine.Cols(); i++)
            {
                masterSymbolsList.Add(new List<SymbolData>());
            }
        }

        #endregion

        #region Server

        /// <summary>
        /// Opens the game session with the ticket the lobby gave (SlotLoginConnector).
        /// </summary>
        public virtual void RequestLogin(string ticket)
        {
            // The ticket serves as the session id until a reply carries a usable SessionId.
            sessionId = ticket;
            // This sets the static base URL the connectors share, before the login request goes
            // out.
            BaseConnector.GameServiceUrl = GameServiceUrl();

            SlotLoginConnector.LoginRequest request = new SlotLoginConnector.LoginRequest();
            request.ProtocolVersion = currentSlotMachine.protocolVersion;
            request.SlotId = GameId;
            request.Client = (int)global::BriveMex.Configuration.ClientPlatform;
            request.SessionId = ticket;
            slotLoginConnector.SetParam(request);
            StartCoroutine(slotLoginConnector.Connect());
        }

        public virtual void OnRequestSuccess(string response, string connectorId)
        {
            JSONNode root = JSON.Parse(response);
            // A reply that does not parse, or has no Status, gets -1. That is neither 708 nor 200,
            // so it goes to OnRequestFailed with the raw response as the message.
            int status = root == null || root["Status"] == null ? -1 : root["Status"].AsInt;
            if (status == 708)
            {
                // The server still works on an earlier request of this session: this one is dropped.
                return;
            }

            if (status != 200)
            {
                OnRequestFailed(status, root != null && root["StatusDescription"] != null ? root["StatusDescription"].Value : response, connectorId);
                return;
            }

            // The session id is replaced only by a non-empty value other than "-1".
            if (root["SessionId"] != null && !string.IsNullOrEmpty(root["SessionId"].Value) && root["SessionId"].Value != "-1")
            {
                sessionId = root["SessionId"].Value;
            }

            // The reply is routed by the Id of the connector that sent it. Login stores the state
            // and tells the machine. Spin and free spin parse the reply and stop the reels.
            // Pre-free-spin only stores its data.
            if (connectorId == slotLoginConnector.Id)
            {
                ProcessServerLoginData(response);
                currentSlotMachine.OnServerLoggedIn();
            }
            else if (connectorId == slotSpinConnector.Id)
            {
                // A GetSpinInfo call made with Type.FreeSpin also comes back on the spin
                // connector, so it is parsed as a free spin here. Either way the reels stop with
                // the same type.
                if (requestedSpinType == Type.FreeSpin)
                {
                    ProcessServerFreeSpinData(response);
                }
                else
                {
                    ProcessServerSpinData(response);
                }

                StartCoroutine(PreparingReelStop(requestedSpinType));
            }
            else if (connectorId == slotFreeSpinConnector.Id)
            {
                ProcessServerFreeSpinData(response);
                StartCoroutine(PreparingReelStop(Type.FreeSpin));
            }
            else if (slotPreFreeSpinConnector != null && connectorId == slotPreFreeSpinConnector.Id)
            {
                ProcessPreFreeSpinData(response);
            }
        }

        public virtual void OnRequestFailed(int code, string message, string connectorId)
        {
            Debug.LogWarning("[SpinManager] request failed " + code + ": " + message);
            // A failed login is reported directly; no spin state or reels are touched.
            if (slotLoginConnector != null && connectorId == slotLoginConnector.Id)
            {
                currentSlotMachine.OnServerError(code, message);
                return;
            }

            // A spin that got no result stops the reels on what they showed before.
            AutoSpinStopFunction();
            // The reels are stopped only when a spin was running. Auto spin has already been
            // switched off just above, so the failure does not repeat.
            if (inSpinning)
            {
                StartCoroutine(StopReelsAfterError());
            }

            currentSlotMachine.OnServerError(code, message);
        }

        /// <summary>
        /// Builds a row-major list from the last stored result, with 0 for any missing cell. Three
        /// rows on five reels give 15 entries: row 0 reels 0-4, then row 1. The win is cleared so
        /// nothing is presented, and input and the spin button come back.
        /// </summary>
        private IEnumerator StopReelsAfterError()
        {
            List<int> lastSymbols = new List<int>();
            for (int r = 0; r < currentSlotMachine.Rows(); r++)
            {
                for (int c = 0; c < currentSlotMachine.Cols(); c++)
                {
                    lastSymbols.Add(c < masterSymbolsList.Count && r < masterSymbolsList[c].Count ? masterSymbolsList[c][r].symbol : 0);
                }
            }

            totalCoinsWin = 0;
            winningLineList.Clear();
            SetIconSymbols(lastSymbols, false);
            yield return StartCoroutine(StopReelAnimation());
            inSpinning = false;
            SlotMachineEvent.DoInputDisabled(false);
            SM_PlayControllerManager.ShowSpinButton(0f);
        }

        protected virtual void ProcessServerLoginData(string rawJsonData)
        {
            JSONNode root = JSON.Parse(rawJsonData);
            // Apart from LineBet and BetValue, these fields are read without a check that they are
            // present.
            slotdata.username = root["Username"].Value;
            UpdateBalance(root["TotalCoins"].AsDouble);
            currentMode = root["CurrentMode"].AsInt;
            freeType = root["FreeType"].AsInt;
            totalRetrigger = root["TotalRetrigger"].AsInt;
            slotdata.freeSpinTotalCount = root["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = root["CurrentFreeSpins"].AsInt;
            // The client's line bet and bet value stay as they are when the reply has no value, or
            // a value of zero or less.
            if (root["LineBet"] != null && root["LineBet"].AsInt > 0)
            {
                slotdata.lineBet = root["LineBet"].AsInt;
            }

            if (root["BetValue"] != null && root["BetValue"].AsInt > 0)
            {
                slotdata.betValue = root["BetValue"].AsInt;
            }

            // For example, TotalFreeSpins 10 and CurrentFreeSpins 4 leave 6 free spins to play,
            // which CheckNextMove may resume after login.
            remainingFreeSpin = Mathf.Max(0, slotdata.freeSpinTotalCount - slotdata.freeSpinCurrentCount);
            DispatchUpdateDisplayEvent();
        }

        /// <summary>
        /// The fields every spin and free spin reply carries: balance, win, mode, free spins,
        /// bonus and re-spin.
        /// </summary>
        protected virtual void ProcessServerCommonData(string rawJsonData)
        {
            JSONNode root = JSON.Parse(rawJsonData);
            // The win is read as a double and cut to a whole number, so 1234.9 becomes 1234.
            totalCoinsWin = (long)root["TotalCoinsWin"].AsDouble;
            slotdata.totalWin = totalCoinsWin;
            currentMode = root["CurrentMode"].AsInt;
            if (root["FreeType"] != null)
            {
                freeType = root["FreeType"].AsInt;
            }

            addFreeSpins = root["AddFreeSpins"].AsInt;
            slotdata.freeSpinAdd = addFreeSpins;
            slotdata.freeSpinTotalCount = root["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = root["CurrentFreeSpins"].AsInt;
            if (root["TotalRetrigger"] != null)
            {
                totalRetrigger = root["TotalRetrigger"].AsInt;
            }

            // Missing, 0 or negative values all become a multiplier of 1.
            slotdata.multiplier = root["Multiplier"] != null && root["Multiplier"].AsInt > 0 ? root["Multiplier"].AsInt : 1;
            slotdata.bonusAmount = root["BonusAmount"].AsInt;
            // Virtual so rooms can map NextRespin to their own re-spin state; reSpin is what
            // CheckRespin reads in this class.
            SyncReSpinData(root["NextRespin"].AsInt);
            remainingFreeSpin = Mathf.Max(0, slotdata.freeSpinTotalCount - slotdata.freeSpinCurrentCount);
            // The new balance is held back here. ResetTotalWin applies it through
            // UpdatePlayerBalanceAfterSpin once the reels stop, so the balance does not jump while
            // the reels still spin.
            pendingBalance = root["TotalCoins"].AsDouble;
        }

        /// <summary>
        /// -1 means no balance is waiting. The check is &gt;= 0, so a reply balance of 0 is still
        /// applied.
        /// </summary>
        private double pendingBalance = -1;

        public virtual void ProcessServerSpinData(string rawJsonData)
        {
            ProcessServerCommonData(rawJsonData);
            ProcessResult(rawJsonData);
        }

        public virtual void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessServerCommonData(jsonData);
            // Free spin wins add up over the whole round. EnterFreeSpinMode resets the total to 0.
            slotdata.freeSpinsTotalCoinsWin += totalCoinsWin;
            ProcessResult(jsonData);
        }

        /// <summary>
        /// Reads the server's single call for one round: the wins and then the reel symbols.
        /// </summary>
        public void ProcessAndUpdateSpinResult(string jsonData, int mode, Type spinType)
        {
            // Only the mode and spin type are set before ProcessResult. The balance, total win and
            // free spin counts of ProcessServerCommonData are not updated by this path.
            currentMode = mode;
            currentSpinType = spinType;
            ProcessResult(jsonData);
        }

        protected virtual void ProcessResult(string jsonData)
        {
            // Win lines are read before the symbols, so the lines are known by the time
            // SetIconSymbols hands the symbols to the reels.
            ProcessWinLines(jsonData);
            ProcessSpinResult(jsonData);
        }

        /// <summary>
        /// WinningLines: [{CoinsWin, Direction (1 left, 2 right, 3 both), Line (0-based),
        /// NumberOfSymbol, Symbol}].
        /// </summary>
        protected virtual void ProcessWinLines(string jsonData)
        {
            JSONNode root = JSON.Parse(jsonData);
            JSONArray lines = root["WinningLines"].AsArray;
            totalWinOfAKind = 0;
            foreach (JSONNode node in lines)
            {
                int direction = node["Direction"].AsInt;
                // Direction 2 maps to right and 3 to any. Every other value, including 1 or a
                // missing one, maps to left.
                int lineDirection = direction == 2 ? WinningLine.LINE_FROM_RIGHT : direction == 3 ? WinningLine.LINE_FROM_ANY : WinningLine.LINE_FROM_LEFT;
                int numberOfSymbol = node["NumberOfSymbol"].AsInt;
                double coins = node["CoinsWin"].AsDouble;
                winningLineList.Add(new WinningLine(node["Line"].AsInt, numberOfSymbol, coins, node["Symbol"].AsInt, lineDirection));
                // coinsWin keeps each line's win as an int, cut from the double.
                coinsWin.Add((int)coins);
                if (numberOfSymbol > totalWinOfAKind)
                {
                    totalWinOfAKind = numberOfSymbol;
                }
            }

            slotdata.winLineCount = winningLineList.Count;
            // Only a five-or-more of a kind is recorded, as 5. Lines of 3 and 4 give 0; a line of
            // 6 gives 5.
            slotdata.totalWinOfAKind = totalWinOfAKind >= 5 ? 5 : 0;
        }

        /// <summary>
        /// SpinResult: [{Reel, Symbols[row, top first]}]; kept per reel and queued on the reels.
        /// </summary>
        protected virtual void ProcessSpinResult(string jsonData)
        {
            JSONNode root = JSON.Parse(jsonData);
            JSONArray reels = root["SpinResult"].AsArray;
            totalBonusCount = 0;
            totalFreeSpinIconCount = 0;
            totalWildIcon = 0;
            foreach (JSONNode reel in reels)
            {
                int reelIndex = reel["Reel"].AsInt;
                // The list grows to fit whatever reel index the server sends, even beyond Cols().
                while (masterSymbolsList.Count <= reelIndex)
                {
                    masterSymbolsList.Add(new List<SymbolData>());
                }

                List<SymbolData> symbols = new List<SymbolData>();
                JSONArray symbolArray = reel["Symbols"].AsArray;
                for (int i = 0; i < symbolArray.Count; i++)
                {
                    SymbolData data = new SymbolData();
                    data.symbol = symbolArray[i].AsInt;
                    // Only the first Rows() symbols of a reel are counted: symbol 3 toward
                    // totalBonusCount, 2 toward totalFreeSpinIconCount, 1 toward totalWildIcon.
                    // Symbols past the visible rows are stored but not counted.
                    if (i < currentSlotMachine.Rows())
                    {
                        if (data.symbol == 3)
                        {
                            totalBonusCount++;
                        }
                        else if (data.symbol == 2)
                        {
                            totalFreeSpinIconCount++;
                        }
                        else if (data.symbol == 1)
                        {
                            totalWildIcon++;
                        }
                    }

                    symbols.Add(data);
                }

                // The reel's list is replaced whole. A reel missing from the reply keeps its
                // previous symbols.
                masterSymbolsList[reelIndex] = symbols;
            }

            // Entry index is row * Cols() + reel. On 3x5, row 1 of reel 2 is entry 7. Cells the
            // reply did not fill become 0.
            List<int> rowMajor = new List<int>();
            for (int r = 0; r < currentSlotMachine.Rows(); r++)
            {
                for (int c = 0; c < currentSlotMachine.Cols(); c++)
                {
                    rowMajor.Add(c < masterSymbolsList.Count && r < masterSymbolsList[c].Count ? masterSymbolsList[c][r].symbol : 0);
                }
            }

            SetIconSymbols(rowMajor, IsAutoSpinAvailable());
        }

        /// <summary>
        /// Pre-free-spin choice: posts the player's pick (free type) to PreFreeSpin.
        /// </summary>
        public virtual void DoPreFreeSpin(int pickedFreeType)
        {
            freeType = pickedFreeType;
            // A new connector is made for every pick, and the field keeps only the latest one,
            // which is the one OnRequestSuccess compares against.
            slotPreFreeSpinConnector = new SlotPreFreeSpinConnector();
            slotPreFreeSpinConnector.SetRequester(this);
            slotPreFreeSpinConnector.SetParam(new SlotPreFreeSpinConnector.Request(currentSlotMachine.protocolVersion, sessionId, (int)global::BriveMex.Configuration.ClientPlatform, GameId, pickedFreeType));
            StartCoroutine(slotPreFreeSpinConnector.Connect());
        }

        protected virtual void ProcessPreFreeSpinData(string response)
        {
            JSONNode root = JSON.Parse(response);
            if (root["FreeType"] != null)
            {
                freeType = root["FreeType"].AsInt;
            }

            if (root["TotalCoins"] != null)
            {
                UpdateBalance(root["TotalCoins"].AsDouble);
            }
        }

        protected virtual FreeSpinRequest FreeSpinRequestData()
        {
            FreeSpinRequest request = new FreeSpinRequest();
            request.ProtocolVersion = currentSlotMachine.protocolVersion;
            request.SessionId = sessionId;
            request.Client = (int)global::BriveMex.Configuration.ClientPlatform;
            // int.Parse throws when GameId is not a number.
            request.SlotId = int.Parse(GameId);
            return request;
        }

        protected virtual SpinRequest SpinRequestData()
        {
            SpinRequest request = new SpinRequest();
            request.ProtocolVersion = currentSlotMachine.protocolVersion;
            request.SessionId = sessionId;
            request.Client = (int)global::BriveMex.Configuration.ClientPlatform;
            request.SlotId = int.Parse(GameId);
            request.BetValue = slotdata.betValue;
            request.LineBet = slotdata.lineBet;
            request.TotalLines = slotdata.totalLines;
            return request;
        }

        private void UpdateBalance(double totalCoins)
        {
            // The shown balance is cut to a long, while the game manager keeps the exact double.
            slotdata.totalCoins = (long)totalCoins;
            if (Singleton<ValbeTiaGameManager>.IsAlive)
            {
                ValbeTiaGameManager.Instance.loginData.coinBalance = totalCoins;
            }
        }

        /// <summary>
        /// The new balance of the last reply is shown once the reels are at rest.
        /// </summary>
        protected virtual void UpdatePlayerBalanceAfterSpin()
        {
            if (pendingBalance >= 0)
            {
                UpdateBalance(pendingBalance);
                pendingBalance = -1;
            }
        }

        protected void LogBeautifiedResultFor(string jsonData, string key)
        {
            JSONNode root = JSON.Parse(jsonData);
            if (root != null && root[key] != null)
            {
                Debug.Log(key + ": " + root[key].ToString());
            }
        }

        #endregion

        #region Spin

        public void CalTotalBet()
        {
            // This only raises the event with slotdata.totalBet; the bet itself is computed
            // elsewhere.
            SlotMachineEvent.DoUpdateTotalBet(slotdata.totalBet);
        }

        public virtual void StartSpining(int autoSpinCount = 0, bool canUpdateAutoSpinCount = true)
        {
            // Ignored while a spin runs or a free spin check waits.
            if (inSpinning || inChecking)
            {
                return;
            }

            // A count of 0, or canUpdateAutoSpinCount set to false, keeps the current auto spin
            // count. -1 means endless auto spin.
            if (canUpdateAutoSpinCount && autoSpinCount != 0)
            {
                AutoSpinCount = autoSpinCount;
                SlotMachineEvent.DoUpdateAutoSpinCount(AutoSpinCount);
            }

            StartCoroutine(GetSpinInfo(Type.Spin, 0f));
        }

        public void StartAutoSpinProcess()
        {
            // Used to resume auto spin; it does nothing while free spin mode is on or a spin is
            // running.
            if (IsAutoSpinAvailable() && !inSpinning && !enterFreeSpinMode)
            {
                StartCoroutine(GetSpinInfo(Type.Spin, 0f));
            }
        }

        public bool IsAutoSpinAvailable()
        {
            // -1 is endless, a positive count is decreased by GetSpinInfo, and 0 is off.
            return AutoSpinCount > 0 || AutoSpinCount == -1;
        }

        public void AutoSpinStopFunction()
        {
            if (AutoSpinCount != 0)
            {
                AutoSpinCount = 0;
                SlotMachineEvent.DoUpdateAutoSpinCount(0);
            }
        }

        protected virtual IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            // Checked again after the delay, since another spin may have started meanwhile.
            if (inSpinning)
            {
                yield break;
            }

            // Checked against the shown balance, and only when the game manager exists. The
            // refusal is reported as code 703 without any request being sent.
            if (slotdata.totalBet > slotdata.totalCoins && Singleton<ValbeTiaGameManager>.IsAlive)
            {
                AutoSpinStopFunction();
                currentSlotMachine.OnServerError(703, "Insufficient coins");
                SM_PlayControllerManager.ShowSpinButton(0f);
                yield break;
            }

            // The previous result is cleared and the flags are set before the request, so the
            // reply fills empty lists.
            ResetSpinStatus();
            inSpinning = true;
            requestedSpinType = spinType;
            sWatch.Reset();
            sWatch.Start();
            SM_PlayControllerManager.DisableSpinButton();
            SlotMachineEvent.DoInputDisabled(true);
            PlayStartSpinSFX();

            // Endless auto spin (-1) is never decreased. A count of 5 becomes 4 before this spin's
            // request.
            if (IsAutoSpinAvailable() && AutoSpinCount > 0)
            {
                AutoSpinCount--;
                SlotMachineEvent.DoUpdateAutoSpinCount(AutoSpinCount);
            }

            // The bet leaves the shown balance as the reels start; the server's balance replaces it
            // when they stop.
            slotdata.totalCoins -= slotdata.totalBet;
            // A re-spin also passes through here, so it deducts the bet from the shown balance
            // again.
            SlotMachineEvent.DoUpdateDisplay(slotdata);

            // The reels start before the request, so they spin while the reply is awaited.
            // PreparingReelStop stops them once it arrives.
            StartReelAnimation(spinType);
            // The URL is rebuilt for every spin, because GameServiceUrl can change between rooms.
            slotSpinConnector.SetUrl(GameServiceUrl() + "Spin");
            slotSpinConnector.SetParam(SpinRequestData());
            yield return StartCoroutine(slotSpinConnector.Connect());
        }

        public virtual IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
        {
            // Unlike GetSpinInfo, this checks no balance, deducts no bet, does not touch the auto
            // spin count and leaves the spin button alone.
            if (inSpinning)
            {
                yield break;
            }

            ResetSpinStatus();
            inSpinning = true;
            requestedSpinType = Type.FreeSpin;
            sWatch.Reset();
            sWatch.Start();
            SlotMachineEvent.DoInputDisabled(true);
            PlayStartSpinSFX();
            StartReelAnimation(Type.FreeSpin);
            slotFreeSpinConnector.SetParam(FreeSpinRequestData());
            yield return StartCoroutine(slotFreeSpinConnector.Connect());
        }

        /// <summary>
        /// Base URL of the slot service, ending with "/".
        /// </summary>
        protected string GameServiceUrl()
        {
            // The game login of this visit names the server; the last room's URL stays only when there is none.
            string url = Singleton<ValbeTiaGameManager>.IsAlive ? ValbeTiaGameManager.Instance.GetGameServiceUrl() : null;
            // The static BaseConnector URL is used only when the game manager has none.
            if (string.IsNullOrEmpty(url))
            {
                url = BaseConnector.GameServiceUrl;
            }

            // A base that ends in "api" becomes "api/", so appending "Spin" gives "api/Spin".
            if (!string.IsNullOrEmpty(url) && !url.EndsWith("/"))
            {
                url += "/";
            }

            return url;
        }

        public virtual void ResetSpinStatus()
        {
            // masterSymbolsList, reSpin and totalWildIcon are left as they are; each new reply
            // overwrites them.
            totalCoinsWin = 0;
            addFreeSpins = 0;
            totalBonusCount = 0;
            totalFreeSpinIconCount = 0;
            totalWinOfAKind = 0;
            inBigWin = false;
            winningLineList.Clear();
            coinsWin.Clear();
            line.Clear();
            numberOfSymbol.Clear();
            slotdata.totalWin = 0;
            slotdata.winLineCount = 0;
            slotdata.totalWinOfAKind = 0;
            // -1 is the same "no jackpot" value that SlotMachinePBase.InitializeJackpot treats as
            // nothing to open.
            slotdata.jackpotType = -1;
            slotdata.jackpotAmount = 0;
            if (reelsLineManager != null)
            {
                reelsLineManager.ResetWinInfo();
            }
        }

        /// <summary>
        /// Empty hooks: subclasses move, fill and stop the reels. Here StopReelAnimation ends at
        /// once.
        /// </summary>
        public virtual void StartReelAnimation(Type spinType)
        {
        }

        protected virtual void StartReelWild301Animation()
        {
        }

        protected virtual IEnumerator StopReelAnimation()
        {
            yield break;
        }

        /// <summary>
        /// Puts the server's symbols (row by row, Rows() x reels) on the reels.
        /// </summary>
        public virtual void SetIconSymbols(List<int> SymbolsList, bool isAutoSpin = false)
        {
        }

        public virtual void PrepareInstantStop(Type spinType)
        {
        }

        protected virtual IEnumerator PreparingReelStop(Type spinType)
        {
            // Waits 0.1 s with quick spin or 0.5 s otherwise, then waits for the whole reel stop
            // before the result handling starts.
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            yield return StartCoroutine(StopReelAnimation());
            StartCoroutine(OnReelStopped(spinType));
        }

        protected virtual IEnumerator OnReelStopped(Type spinType)
        {
            // The held balance is applied before the wait, so it shows as soon as the reels are at
            // rest.
            ResetTotalWin();
            while (inSpinning)
            {
                yield return null;
            }

            DispatchUpdateDisplayEvent();
            // The handle is kept in coResultPresentation so the presentation can be reached later.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// The reels are at rest: the balance the server sent becomes the shown one.
        /// </summary>
        protected void ResetTotalWin()
        {
            UpdatePlayerBalanceAfterSpin();
            slotdata.totalWin = totalCoinsWin;
        }

        protected virtual float GetWaitTimeIfQuickSpin()
        {
            return IsQuickSpin ? 0.1f : 0.5f;
        }

        protected virtual void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        /// <summary>
        /// How long the reels run before they start stopping.
        /// </summary>
        public float SpinAnimationTime(bool quickSpin)
        {
            return quickSpin ? 0.5f : 1.5f;
        }

        public float SpinAnimationTime()
        {
            return SpinAnimationTime(IsQuickSpin);
        }

        protected void PlayStartSpinSFX()
        {
            if (audioMixerManager != null && audioMixerManager.clip != null && audioMixerManager.clip.startSpinSfx != null)
            {
                audioMixerManager.PlaySfx(audioMixerManager.clip.startSpinSfx);
            }
        }

        #endregion

        #region Result

        protected virtual IEnumerator ResultPresentation(Type spinType)
        {
            currentSpinType = spinType;
            if (totalCoinsWin > 0)
            {
                // ShowAllWins returns how long the line display takes. The wait is capped at 2 s,
                // so 3.5 waits 2, and without a line manager it waits 0.
                float waitTime = ShowAllWins();
                if (currentSlotMachine.playController != null)
                {
                    currentSlotMachine.playController.UpdateTotalWinTxt(totalCoinsWin);
                }

                yield return new WaitForSeconds(Mathf.Min(waitTime, 2f));
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // The line-by-line animation plays only after a manual base-game spin with no
                // re-spin, no auto spin and no free spins coming. The spin button returns after
                // 0.1 s so the player can spin during it. Every other case goes on to the next
                // move at once.
                if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable() && !enterFreeSpinMode && currentMode == 0)
                {
                    SM_PlayControllerManager.ShowSpinButton(0.1f);
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        protected virtual float ShowAllWins()
        {
            SlotMachineEvent.DoUpdateAllWinLine();
            return reelsLineManager != null ? reelsLineManager.ShowAllWinLines(winningLineList) : 0f;
        }

        protected virtual void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            // When there is nothing to animate, the callback runs at once so the flow does not
            // stall.
            if (reelsLineManager != null && winningLineList.Count > 0)
            {
                reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
            }
            else if (callbackFunction != null)
            {
                callbackFunction();
            }
        }

        protected void StopWinLineAnimation()
        {
            if (reelsLineManager != null)
            {
                reelsLineManager.CancelWinLineCoroutine();
            }
        }

        public virtual int BigWinRatio()
        {
            return 10;
        }

        /// <summary>
        /// A win of BigWinRatio() times the total bet or more is a big win (not in free spins).
        /// </summary>
        public virtual bool IsBigWin(int currentMode, long currentCoinWin)
        {
            // Never a big win outside mode 0 or with no bet. With a bet of 50 and ratio 10, a win
            // of 500 or more counts.
            if (currentMode != 0 || slotdata.totalBet <= 0)
            {
                return false;
            }

            // The product is worked out in long, so large bets do not overflow before the
            // comparison.
            return currentCoinWin >= (long)slotdata.totalBet * BigWinRatio();
        }

        /// <summary>
        /// The result has been shown: next comes the feature it triggered or the next spin.
        /// </summary>
        protected virtual void OnFinishPlayWinLineAnimation()
        {
            if (freeSpinNextMoveCoroutine != null)
            {
                StopCoroutine(freeSpinNextMoveCoroutine);
            }

            freeSpinNextMoveCoroutine = StartCoroutine(CheckNextMove());
        }

        public virtual IEnumerator CheckNextMove(bool callFromLogin = false)
        {
            // Checked in this order: an ongoing free spin round, a free spin trigger, a bonus, a
            // re-spin, and otherwise the spin ends.
            if (enterFreeSpinMode)
            {
                yield return StartCoroutine(CheckFreeSpinNextMove());
                yield break;
            }

            if (currentMode == Mode.FreeSpin && slotdata.freeSpinTotalCount > 0)
            {
                yield return StartCoroutine(EnterFreeSpinEffect(callFromLogin));
                yield break;
            }

            // Three bonus symbols in the visible rows start the bonus even when the server's mode
            // is 0.
            if (currentMode == Mode.Bonus || totalBonusCount >= 3)
            {
                yield return StartCoroutine(EnterBonusGameEffect());
                yield break;
            }

            if (CheckRespin())
            {
                yield return new WaitForSeconds(DelayForReSpinTime());
                DoReSpinFunc();
                yield break;
            }

            PreparedCheckMove(currentSpinType);
        }

        /// <summary>
        /// Nothing more to show: the spin is over; auto spin goes on or the spin button returns.
        /// </summary>
        protected void PreparedCheckMove(Type spinType)
        {
            // Clearing inSpinning here is what lets the next GetSpinInfo through.
            inSpinning = false;
            inChecking = false;
            DispatchUpdateDisplayEvent();
            SlotMachineEvent.DoSpinEnd();
            if (IsAutoSpinAvailable())
            {
                // Auto spin waits customOption.resultWaitWin after a win and resultWaitNormal
                // otherwise.
                float delay = totalCoinsWin > 0 ? currentSlotMachine.customOption.resultWaitWin : currentSlotMachine.customOption.resultWaitNormal;
                StartCoroutine(GetSpinInfo(Type.Spin, delay));
            }
            else
            {
                SlotMachineEvent.DoInputDisabled(false);
                SM_PlayControllerManager.ShowSpinButton(DelayForEnableSpinButton());
            }
        }

        protected virtual float DelayForEnableSpinButton()
        {
            return 0f;
        }

        protected virtual bool CheckRespin()
        {
            return reSpin > 0;
        }

        protected virtual float DelayForReSpinTime()
        {
            return 1f;
        }

        protected virtual void SyncReSpinData(int respin)
        {
            reSpin = respin;
        }

        /// <summary>
        /// The server holds a re-spin: the same request is sent again.
        /// </summary>
        protected virtual void DoReSpinFunc()
        {
            // inSpinning is cleared first, because the request coroutines exit at once while it is
            // set.
            inRespin = true;
            inSpinning = false;
            if (enterFreeSpinMode)
            {
                StartCoroutine(GetFreeSpinInfo(Type.FreeSpin));
            }
            else
            {
                StartCoroutine(GetSpinInfo(Type.Spin, 0f));
            }
        }

        public virtual void DispatchUpdateDisplayEvent()
        {
            if (Singleton<ValbeTiaGameManager>.IsAlive)
            {
                // Values from the game manager are copied over slotdata before it is shown, so the
                // manager's balance wins over the local one.
                slotdata.CopyFromDataManager(ValbeTiaGameManager.Instance);
            }

            SlotMachineEvent.DoUpdateDisplay(slotdata);
        }

        public virtual void ResetDisplay()
        {
            SlotMachineEvent.DoResetDisplayEvent();
        }

        /// <summary>
        /// The win of this spin goes to the win counters (a frame later, once the reels settled).
        /// </summary>
        protected IEnumerator UpdateCoinLoop()
        {
            // Waits one frame. During free spins no win is posted here.
            yield return null;
            if (!enterFreeSpinMode)
            {
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoWinning(slotdata);
            }
        }

        protected virtual void UpdateLastWinAmount()
        {
            slotdata.totalWin = totalCoinsWin;
            SlotMachineEvent.DoWinning(slotdata);
        }

        /// <summary>
        /// Plays the feature animation of the matching symbols on every reel.
        /// </summary>
        protected void GetReelSymbolsDoAnimation(ReelAnimation animation)
        {
            // Every reel in the scene is animated, whatever machine it belongs to.
            foreach (BaseReelManager reel in FindObjectsOfType<BaseReelManager>())
            {
                switch (animation)
                {
                    case ReelAnimation.FreeSpin:
                        reel.StartFreeSpinsReelAnimation();
                        break;
                    case ReelAnimation.Bonus:
                        reel.StartBonusReelAnimation();
                        break;
                    default:
                        reel.StartJackpotReelAnimation();
                        break;
                }
            }

            if (animation == ReelAnimation.FreeSpin && OnFreeSpinAnimate != null)
            {
                OnFreeSpinAnimate();
            }
        }

        #endregion

        #region Free spin

        protected virtual IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Stored for subclasses, to tell a free spin round resumed after login from a fresh
            // trigger.
            isFreeSpinFromLogin = callFromLogin;
            SlotMachineEvent.DoInputDisabled(true);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            // Auto spin is switched off when free spins trigger.
            AutoSpinStopFunction();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);

            // A pop-up manager starts the free spins from its continue button.
            if (PopUpManagerV1.GetInstance() == null)
            {
                // With a PopUpManagerV1 present, nothing here starts the free spins. With only
                // PopUpManagerV2, its pop-up does. With neither, free spin mode starts directly.
                if (PopUpManagerV2.GetInstance() != null)
                {
                    PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
                }
                else
                {
                    EnterFreeSpinMode();
                }
            }
        }

        protected virtual float FreeSpinTimeDelay()
        {
            return 2f;
        }

        protected virtual float BonusTimeDelay()
        {
            return 2f;
        }

        protected virtual float NextFreeSpinWinDelay()
        {
            return 1.5f;
        }

        /// <summary>
        /// The free spin round begins: the free spin panel replaces the play panel and the first
        /// free spin is requested.
        /// </summary>
        public virtual void EnterFreeSpinMode()
        {
            slotdata.freeSpinsTotalCoinsWin = 0;
            // The trigger spin's win is not the free spins': the panel starts its total from nothing.
            slotdata.totalWin = 0;
            // enterFreeSpinMode makes CheckNextMove route every later result to
            // CheckFreeSpinNextMove.
            enterFreeSpinMode = true;
            exitFreeSpinMode = false;
            inSpinning = false;
            SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.FREE_SPIN);
            SM_PlayControllerManager.Show(false);
            if (currentSlotMachine.freeSpinPlayController != null)
            {
                currentSlotMachine.freeSpinPlayController.freeSpinsTotalCoinsWin = 0;
                currentSlotMachine.freeSpinPlayController.ShowPanel(true);
            }

            EnableFreeSpinBG(true);
            if (audioMixerManager != null)
            {
                audioMixerManager.EnterFreeSpin();
            }

            ChangeIntoFreeSpin();
            SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
            // The first free spin is requested at once.
            StartFreeSpinInfo();
        }

        public virtual void ChangeIntoFreeSpin()
        {
        }

        public virtual void StartFreeSpinInfo()
        {
            StartCoroutine(GetFreeSpinInfo(Type.FreeSpin));
        }

        protected virtual IEnumerator CheckFreeSpinNextMove()
        {
            inChecking = true;
            // A retrigger shows the extra free spin content for 2 s (HideExtraFreeSpinLater) and
            // then moves on, skipping the usual wait below.
            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();
                ShowExtraFreeSpin();
                yield break;
            }

            // Waits 1.5 s after a winning free spin, or resultWaitNormal otherwise.
            yield return new WaitForSeconds(slotdata.totalWin > 0 ? NextFreeSpinWinDelay() : currentSlotMachine.customOption.resultWaitNormal);
            inChecking = false;
            PrepareNextFreeSpin();
        }

        protected virtual void PrepareNextFreeSpin()
        {
            inSpinning = false;
            ContinueNextFreeSpin();
        }

        public virtual void ContinueNextFreeSpin()
        {
            inChecking = false;
            // The round goes on only while free spins remain and the server's mode is not 0. Two
            // spins remaining with mode 0 still ends it.
            if (remainingFreeSpin > 0 && currentMode != 0)
            {
                StartCoroutine(GetFreeSpinInfo(Type.FreeSpin));
            }
            else
            {
                inSpinning = false;
                remainingFreeSpin = 0;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;

                // The summary pop-up returns to the base game from its continue button.
                if (PopUpManagerV2.GetInstance() != null)
                {
                    // PopUpManagerV2 is preferred, then PopUpManagerV1. With neither, the round
                    // ends directly.
                    PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                }
                else if (PopUpManagerV1.GetInstance() != null)
                {
                    StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
                }
                else
                {
                    ExitFreeSpinMode();
                }
            }
        }

        /// <summary>
        /// The free spin round is over: back to the base game with its play panel.
        /// </summary>
        public virtual void ExitFreeSpinMode()
        {
            enterFreeSpinMode = false;
            exitFreeSpinMode = true;
            // The mode and all free spin counters are reset, so the next CheckNextMove cannot
            // re-enter free spins from stale data.
            currentMode = 0;
            slotdata.freeSpinTotalCount = 0;
            slotdata.freeSpinCurrentCount = 0;
            slotdata.freeSpinAdd = 0;
            SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.FREE_SPIN, SlotMachineCore.GameMode.NORMAL);
            if (currentSlotMachine.freeSpinPlayController != null)
            {
                currentSlotMachine.freeSpinPlayController.ShowPanel(false);
            }

            CleanFreeSpinCoinWin();
            EnableFreeSpinBG(false);
            EnterNormalMode();
            SM_PlayControllerManager.Show(true);
            SM_PlayControllerManager.ShowSpinButton(DelayForEnableSpinButton());
            SlotMachineEvent.DoInputDisabled(false);
            DispatchUpdateDisplayEvent();
        }

        protected virtual void EnterNormalMode()
        {
            if (audioMixerManager != null)
            {
                audioMixerManager.EnterDefault();
            }
        }

        protected virtual void CleanFreeSpinCoinWin()
        {
            if (SM_FreeSpinControllerManager.Instance != null)
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            }
        }

        protected virtual void EnableFreeSpinBG(bool enable)
        {
            // Both backgrounds are null here, so nothing changes unless a subclass returns
            // objects.
            if (NormalBackground() != null)
            {
                NormalBackground().SetActive(!enable);
            }

            if (FreeSpinBackground() != null)
            {
                FreeSpinBackground().SetActive(enable);
            }
        }

        protected virtual void ShowExtraFreeSpin()
        {
            if (ExtraFreeSpinContent() != null)
            {
                ExtraFreeSpinContent().SetActive(true);
            }

            StartCoroutine(HideExtraFreeSpinLater());
        }

        private IEnumerator HideExtraFreeSpinLater()
        {
            // The extra content stays for a fixed 2 s before the next free spin.
            yield return new WaitForSeconds(2f);
            HideExtraFreeSpin();
            inChecking = false;
            PrepareNextFreeSpin();
        }

        protected virtual void HideExtraFreeSpin()
        {
            if (ExtraFreeSpinContent() != null)
            {
                ExtraFreeSpinContent().SetActive(false);
            }
        }

        protected void PlayFreeSpinWinSFX()
        {
            if (audioMixerManager != null && audioMixerManager.clip != null && audioMixerManager.clip.freeSpinSlotSfx != null)
            {
                audioMixerManager.PlaySfx(audioMixerManager.clip.freeSpinSlotSfx);
            }
            else if (currentAudioCore != null)
            {
                currentAudioCore.FreeSpinWinSfx();
            }
        }

        protected void PlayExtraFreeSpinSFX()
        {
            if (audioMixerManager != null && audioMixerManager.clip != null && audioMixerManager.clip.retriggerSfx != null)
            {
                audioMixerManager.PlaySfx(audioMixerManager.clip.retriggerSfx);
            }
        }

        public virtual GameObject FadeBackground()
        {
            return null;
        }

        public virtual GameObject NormalBackground()
        {
            return null;
        }

        public virtual GameObject FreeSpinBackground()
        {
            return null;
        }

        public virtual GameObject ExtraFreeSpinContent()
        {
            return null;
        }

        public virtual GameObject TextExtraFreeSpin()
        {
            return null;
        }

        public virtual GameObject TitleFreeSpins()
        {
            return null;
        }

        #endregion

        #region Bonus

        protected virtual IEnumerator EnterBonusGameEffect()
        {
            SlotMachineEvent.DoInputDisabled(true);
            GetReelSymbolsDoAnimation(ReelAnimation.Bonus);
            yield return new WaitForSeconds(BonusTimeDelay());
            // Auto spin is switched off, so after ExitBonusMode the spin button returns rather
            // than a new spin starting.
            AutoSpinStopFunction();
            enterBonusMode = true;
            if (audioMixerManager != null)
            {
                audioMixerManager.EnterBonus();
            }

            SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            SlotMachineEvent.DoShowEnterFeaturePopUp(2);

            // The room's bonus game (opened by its spin manager or pop-up) ends the bonus through
            // ExitBonusMode; with neither a pop-up manager nor a bonus game the bonus ends here.
            if (PopUpManagerV2.GetInstance() != null)
            {
                // Whether a bonus game opens is left to the pop-up or the room.
                PopUpManagerV2.GetInstance().PlayBonusPopup();
            }
            else if (PopUpManagerV1.GetInstance() == null)
            {
                ExitBonusMode();
            }
        }

        /// <summary>
        /// The bonus game has paid out: back to the base game.
        /// </summary>
        public virtual void ExitBonusMode()
        {
            enterBonusMode = false;
            exitBonusMode = true;
            currentMode = 0;
            SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.BONUS, SlotMachineCore.GameMode.NORMAL);
            EnterNormalMode();
            SM_PlayControllerManager.Show(true);
            // PreparedCheckMove ends the spin. Auto spin was already stopped above, so the spin
            // button returns.
            PreparedCheckMove(Type.Spin);
        }

        protected virtual IEnumerator RunBonusSpinAnimation()
        {
            // Every bonus symbol on the reels is handed to the listeners (the rooms' bonus
            // animations), first appearing, then, after the animation time, going.
            List<GameObject> bonusSymbols = new List<GameObject>();
            // Every SlotIconManager in the scene showing the bonus icon is collected.
            foreach (SlotIconManager icon in FindObjectsOfType<SlotIconManager>())
            {
                if (icon.Icon == (int)ReelManager.Icon.Bonus)
                {
                    bonusSymbols.Add(icon.gameObject);
                }
            }

            // Without listeners, or with no bonus symbols, there is no animation and no wait.
            if (OnBonusSpin == null || bonusSymbols.Count == 0)
            {
                yield break;
            }

            foreach (GameObject symbol in bonusSymbols)
            {
                OnBonusSpin(symbol, true);
            }

            // Symbols are told to go only after BonusTimeDelay, 2 s here.
            yield return new WaitForSeconds(BonusTimeDelay());
            foreach (GameObject symbol in bonusSymbols)
            {
                OnBonusSpin(symbol, false);
            }
        }

        protected virtual void PlayBGMContinued()
        {
            if (audioMixerManager != null)
            {
                audioMixerManager.PlayBGMContinued();
            }
        }

        #endregion
    }
}
