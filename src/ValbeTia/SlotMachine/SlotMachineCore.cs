// Project class (was missing): the scene root of an old-framework slot room: machine layout (rows, reels, lines, bets), game session start, spin entry point.
using System;
using UnityEngine;
using BriveMex;
using OneSDK.StarterPack;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A slot room (SlotRoomNNNN : SlotMachinePNNN : SlotMachineCore) says what the machine looks
    /// like (Rows, Cols, TotalLines, LineDefinition, LineBetValues); this base starts the game
    /// session (IGame: the lobby's ticket opens the slot server session), sets up the bet, raises
    /// SlotMachineEvent.DoSlotMachineReady and takes the spin button (DoSpin).
    /// </summary>
    public class SlotMachineCore : MonoBehaviour, IGame
    {
        /// <summary>
        /// The play mode of the machine. The server's CurrentMode is a plain int and the rooms compare
        /// it with these values directly, so a mode converts to and from int.
        /// </summary>
        public struct GameMode
        {
            public static readonly GameMode NORMAL = 0;
            public static readonly GameMode MAIN = 0;
            public static readonly GameMode FREE_SPIN = 1;
            public static readonly GameMode FREE = 1;
            public static readonly GameMode BONUS = 2;
            /// <summary>The base game with a free-spin choice pending (the server's mode 2).</summary>
            public static readonly GameMode NORMAL2 = 2;
            public static readonly GameMode JACKPOT = 3;

            private readonly int value;

            private GameMode(int value)
            {
                this.value = value;
            }

            public static implicit operator GameMode(int value)
            {
                return new GameMode(value);
            }

            public static implicit operator int(GameMode mode)
            {
                return mode.value;
            }

            public static bool operator ==(GameMode a, GameMode b)
            {
                return a.value == b.value;
            }

            public static bool operator !=(GameMode a, GameMode b)
            {
                return a.value != b.value;
            }

            public override bool Equals(object obj)
            {
                return obj is GameMode && ((GameMode)obj).value == value;
            }

            public override int GetHashCode()
            {
                return value;
            }

            public override string ToString()
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Icon ids some rooms treat as features.
        /// </summary>
        public enum SpecialIconForSlotMachine
        {
            SCATTER = 2,
            BONUS_GAME = 3,
            JACKPOT = 5
        }

        [Serializable]
        public class CustomOption
        {
            public bool playIconAnimation = true;
            public bool noFiveOfKindAnimation;
            public float noFiveOfKindAnimationWaitTime = 1f;
            public float resultWaitNormal = 0.5f;
            public float resultWaitWin = 1.5f;
            public int[] multiplyAmount = new int[] { 1 };
            public bool lastReelClimax;
        }

        [Tooltip("Slot id of the game server (the room number)")]
        public string gameId;
        public string protocolVersion;
        public CustomOption customOption = new CustomOption();
        public SpinManager spinManager;
        public SM_PlayControllerManager playController;
        public SM_FreeSpinControllerManager freeSpinPlayController;
        public GameAudioManager audioManager;
        public PersonalizeBetLimit personalizeBetLimit = new PersonalizeBetLimit();
        public InitialSymbolsPresenter initialSymbolsPresenter = new InitialSymbolsPresenter();
        [HideInInspector]
        public PanelController currentActivePanelController;
        public bool isLastLogin;
        public bool isWinBgm;

        /// <summary>
        /// Raised when the screen size changes, for the parts that scale to it.
        /// </summary>
        public event Action onScreenChanged;

        private int lastScreenWidth;
        private int lastScreenHeight;
        private bool isReady;

        public string GameId
        {
            get
            {
                if (string.IsNullOrEmpty(gameId) && GameHelper() != null)
                {
                    gameId = GameHelper().GetGameIdFromLobby();
                }

                return gameId;
            }
        }

        /// <summary>
        /// The lobby's game manager, or the scene's own GameProperties when the room runs alone.
        /// </summary>
        protected IGameHelper GameHelper()
        {
            if (Singleton<ValbeTiaGameManager>.IsAlive)
            {
                return ValbeTiaGameManager.Instance;
            }

            return FindObjectOfType<GameProperties>();
        }

        /// <summary>
        /// "N.0.0" of the game server this room's base class stands for (SlotMachinePNNN,
        /// SlotMachineBanana...), from the connection book.
        /// </summary>
        private string ProtocolVersionOfServer()
        {
            GameProperties properties = FindObjectOfType<GameProperties>();
            if (properties != null)
            {
                return properties.getProtocolVersion();
            }

            ConnectionBook book = new ConnectionBook();
            for (System.Type type = GetType(); type != null && type != typeof(SlotMachineCore); type = type.BaseType)
            {
                OneSGameServer.GameServer server;
                if (type.Name.StartsWith("SlotMachine") && Enum.TryParse(type.Name.Substring("SlotMachine".Length), out server) && book.protocolVersion.ContainsKey(server))
                {
                    return book.protocolVersion[server];
                }
            }

            return "1.0.0";
        }

        #region Machine layout

        public virtual int Rows()
        {
            return 3;
        }

        public virtual int Cols()
        {
            return 5;
        }

        public int LastCol()
        {
            return Cols() - 1;
        }

        public virtual int TotalLines()
        {
            return LineDefinition().Length;
        }

        public virtual int[] LineBetValues()
        {
            return new int[] { 1, 2, 5, 10, 20, 50, 100 };
        }

        /// <summary>
        /// The row (0 = top) of each pay line on each reel.
        /// </summary>
        public virtual int[][] LineDefinition()
        {
            int[][] lines = new int[Rows()][];
            for (int row = 0; row < Rows(); row++)
            {
                lines[row] = new int[Cols()];
                for (int col = 0; col < Cols(); col++)
                {
                    lines[row][col] = row;
                }
            }

            return lines;
        }

        public virtual int FactorValue()
        {
            return 1;
        }

        public virtual string JackpotName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Names of the shared prefabs (top bar, settings, jackpot meters) loaded from Resources.
        /// </summary>
        protected virtual string[] GetSlotMachineRequiredObjects()
        {
            return new string[0];
        }

        public bool IsWinBgm()
        {
            return isWinBgm;
        }

        /// <summary>
        /// Seconds the win lines stay before the next step; longer with a multiplier in free spins.
        /// </summary>
        public float WinlineWaitTime(int currentMode, int multiplier)
        {
            float wait = customOption.resultWaitWin;
            if (currentMode != 0 && multiplier > 1)
            {
                wait += 0.5f;
            }

            return wait;
        }

        #endregion

        #region Unity

        protected virtual void Awake()
        {
            if (spinManager == null)
            {
                spinManager = GetComponent<SpinManager>();
            }

            if (spinManager == null)
            {
                spinManager = FindObjectOfType<SpinManager>();
            }

            if (playController == null)
            {
                playController = FindObjectOfType<SM_PlayControllerManager>();
            }

            if (freeSpinPlayController == null)
            {
                freeSpinPlayController = FindObjectOfType<SM_FreeSpinControllerManager>();
            }

            if (audioManager == null && AudioManager.IsAvailable)
            {
                audioManager = FindObjectOfType<GameAudioManager>();
            }

            if (audioManager is WinBgmGameAudioManager)
            {
                isWinBgm = true;
            }

            if (string.IsNullOrEmpty(protocolVersion))
            {
                protocolVersion = ProtocolVersionOfServer();
            }

            foreach (string objectName in GetSlotMachineRequiredObjects())
            {
                GameObject prefab = Resources.Load<GameObject>(objectName);
                if (prefab != null)
                {
                    GameObject instance = Instantiate(prefab);
                    instance.name = objectName;
                }
            }

            lastScreenWidth = Screen.width;
            lastScreenHeight = Screen.height;
        }

        protected virtual void Start()
        {
            // The game session comes from the lobby's game manager (or the scene's GameProperties);
            // without either the machine asks the server with an empty ticket.
            IGameHelper helper = GameHelper();
            if (helper != null)
            {
                helper.Init(GameId, this);
            }
            else
            {
                OnInitialize(200, string.Empty, 1f, 1f, 0, 0);
            }
        }

        protected virtual void Update()
        {
            if (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight)
            {
                lastScreenWidth = Screen.width;
                lastScreenHeight = Screen.height;
                if (onScreenChanged != null)
                {
                    onScreenChanged();
                }
            }
        }

        protected virtual void OnDisable()
        {
            isReady = false;
        }

        #endregion

        #region Game session

        public void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment)
        {
            if (code != 200)
            {
                OnServerError(code, "Game login failed");
                return;
            }

            AudioListener.volume = Mathf.Max(musicVolume, sfxVolume);
            spinManager.RequestLogin(ticket);
        }

        public void OnNewTicketArrived(int code, string ticket)
        {
            if (code == 200 && !isReady)
            {
                spinManager.RequestLogin(ticket);
            }
        }

        public void OnError(int code, string message)
        {
            OnServerError(code, message);
        }

        public void OnCleanup()
        {
            if (spinManager != null)
            {
                spinManager.AutoSpinStopFunction();
                spinManager.StopAllCoroutines();
            }
        }

        /// <summary>
        /// The slot server accepted the session: the machine gets ready to play.
        /// </summary>
        public virtual void OnServerLoggedIn()
        {
            isLastLogin = spinManager.currentMode != 0;
            ReadyToPlay();
        }

        public virtual void OnServerError(int code, string message)
        {
            Debug.LogWarning("[SlotMachineCore] server error " + code + ": " + message);
            ErrorMessageManager errorManager = GetErrorManager();
            if (errorManager != null)
            {
                errorManager.ErrorCode(code);
            }
        }

        public virtual ErrorMessageManager GetErrorManager()
        {
            return FindObjectOfType<ErrorMessageManager>();
        }

        /// <summary>
        /// Sets the starting bet (the server's, or the smallest line bet on all lines), tells the
        /// listeners the machine is ready, and resumes a free spin round left open at the last
        /// login.
        /// </summary>
        protected virtual void ReadyToPlay()
        {
            isReady = true;
            SlotData slotdata = spinManager.slotdata;
            int[] lineBets = LineBetValues();
            if (slotdata.lineBet <= 0 || Array.IndexOf(lineBets, slotdata.lineBet) < 0)
            {
                slotdata.lineBet = lineBets.Length > 0 ? lineBets[0] : 1;
            }

            if (slotdata.betValue <= 0)
            {
                slotdata.betValue = 1;
            }

            slotdata.totalLines = TotalLines();
            slotdata.specData = new SlotData.Specification();
            slotdata.specData.totalLines = slotdata.totalLines;
            slotdata.specData.betValue = slotdata.betValue;
            slotdata.specData.lineBetValuesArray = lineBets;

            SlotMachineEvent.DoGameInfoReady(slotdata.specData);
            SlotMachineEvent.DoSlotMachineReady(this);
            spinManager.CalTotalBet();
            spinManager.DispatchUpdateDisplayEvent();
            SlotMachineEvent.DoReady(slotdata);

            if (isLastLogin && spinManager.currentMode != 0)
            {
                SlotMachineEvent.DoInputDisabled(true);
                StartCoroutine(spinManager.CheckNextMove(true));
            }
            else
            {
                SM_PlayControllerManager.ShowSpinButton(0f);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        #endregion

        #region Play

        /// <summary>
        /// The spin button.
        /// </summary>
        public virtual void DoSpin()
        {
            if (!isReady || spinManager.inSpinning || spinManager.inChecking || spinManager.enterFreeSpinMode)
            {
                return;
            }

            spinManager.StartSpining(0, false);
        }

        public virtual void ShowBigWin()
        {
            if (audioManager != null && audioManager.clip != null && audioManager.clip.bigWinSfx != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }

            SlotMachineEvent.DoBigWinEvent(false);
        }

        public virtual void CancelCoinBgm()
        {
            if (audioManager != null)
            {
                audioManager.StopCoinSourceSfx();
            }
        }

        public virtual AudioSource PlaySpinningSfx()
        {
            if (audioManager != null && audioManager.clip != null && audioManager.clip.spinSfx != null)
            {
                audioManager.PlaySfx(audioManager.clip.spinSfx);
            }

            return null;
        }

        public virtual AudioSource PlaySpinningSfxInFreeSpinMode()
        {
            return PlaySpinningSfx();
        }

        #endregion
    }
}
