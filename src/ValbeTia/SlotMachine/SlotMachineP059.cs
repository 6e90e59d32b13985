/*
 * Machine setup with nine fixed paylines over five columns and rows 0 to 2. It subscribes to the
 * static jackpot event while enabled and hands any real jackpot to the JackpotGameManager. It also
 * provides reel-climax frames, a custom audio helper created on first use, language switching for
 * the free-spin text sprites and the toast text, and the list of scene objects the machine needs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using OneSDK;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP059 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2
        , ILanguageManager
    {
        public GameObject bigWinContent;
        public ValbeTia.SlotMachine.Game.JackpotGameManager jackpotGame;
        [SerializeField]
        private ValbeTia.SlotMachine.Component.SlotGameToast toast;
        private Coroutine coinLoopBgm;
        /// <summary>
        /// Each renderer gets the sprite at the index of the current locale code, so freespinTxt
        /// must follow that code's order.
        /// </summary>
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;
        private ICustomAudioV2 customAudioV2;

        /// <summary>
        /// Subscribes to a static event. The matching removal in OnDisable stops a disabled machine
        /// from receiving jackpots.
        /// </summary>
        private void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }
        /// <summary>
        /// A jackpot type of -1 or a non-positive amount calls the callback at once. Otherwise it
        /// hides the play panel, fades out the BGM, and passes the callback to the jackpot game to
        /// call when that game finishes.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == -1 || jackpotWinAmount <= 0)
                onFinishedAction();
            else
            {
                playController.ShowPanel(false);
                ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            }
        }
        /// <summary>
        /// Registering with LanguageManager is what makes ChangeLanguage receive locale changes.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if(isWinBgm)
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm,true);

            LanguageManager.Register(this);
        }
        /// <summary>
        /// Plays the enter-free-spin sound on the first multi-source slot, then shows the total win
        /// on the big-win content.
        /// </summary>
        public override void ShowBigWin()
        {
            audioManager.PlaySfx(audioManager.clip.enterFreeSpinSfx, audioManager.asMultiSource[0]);
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach(SpriteRenderer obj in freespinObj)
            {
                obj.sprite = freespinTxt[(int)data.localeCode];
            }

            toast.UpdateLocaleData(
                data.room5800NormToast,data.room5800FreeToast,data.room5800SpinningToast);
        }

        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        /// <summary>
        /// Reads reelIndex - 1 as well, so it expects reelIndex ≥ 1. For example, 3 hides frame 2
        /// and shows frame 3.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int curIndex = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[curIndex - 1].SetActive(false);
                reelClimaxFrame[curIndex].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Reads from the audio manager's clip set, not from reelClimaxSoundSet.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        /// <summary>
        /// isLastLogin is cleared before the base setup runs.
        /// </summary>
        protected override void ReadyToPlay()
        {
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        /// <summary>
        /// Created once, on the first call, and chosen by isWinBgm at that moment. Later calls
        /// return the same instance.
        /// </summary>
        public ICustomAudioV2 GetCustomAudioV2()
        {
            if (customAudioV2 == null)
            {
                if (isWinBgm)
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                else
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
            }
            return customAudioV2;
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            var gameObjectNames = new string[]
            {
                "SettingContentV2",
                "JackpotManagerV5",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"
            };
            return gameObjectNames;
        }

        /// <summary>
        /// Uses the personalised bets when they are valid. Otherwise it uses the 13 default values
        /// from 1 to 10000.
        /// </summary>
        public override int[] LineBetValues()
        {
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;
            else
                return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }

        public override int TotalLines()
        {
            return 9;
        }

        /// <summary>
        /// Each entry gives the row for columns 0 to 4. For example, {0,1,2,1,0} forms a V. There
        /// are nine entries, matching TotalLines.
        /// </summary>
        public override int[][] LineDefinition()
        {
            int[][] definitions = new int[][]{
            new int[] {1,1,1,1,1},
            new int[] {0,0,0,0,0},
            new int[] {2,2,2,2,2},
            new int[] {0,1,2,1,0},
            new int[] {2,1,0,1,2},
            new int[] {0,0,1,0,0},
            new int[] {2,2,1,2,2},
            new int[] {1,2,2,2,1},
            new int[] {1,0,0,0,1}};
            return definitions;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P059.JackpotName();
        }
    }
}
