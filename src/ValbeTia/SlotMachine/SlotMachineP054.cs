/*
 * Sets up a slot machine with 5 columns, 4 rows and 40 paylines on top of SlotMachineCore. It
 * supplies a fixed payline table, the default bet steps, the names of required scene objects and
 * the jackpot name. While enabled it listens to a jackpot event, which starts the jackpot game,
 * and to a free-spin info event, which fills the free-spin texts. It also handles language
 * changes, reel climax frames, and creating custom audio on first use based on isWinBgm. Several
 * methods cast audioManager to WinBgmGameAudioManager, so the assigned manager must be of that
 * type.
 */
using OneSGameServer;
using System;
using ValbeTia.Kernel;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP054 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public UnityEngine.GameObject bigWinContent;

        public JackpotGameManager jackpotGame;
        public bool inJackpotMode = false;

        [UnityEngine.SerializeField]
        private ValbeTia.SlotMachine.Component.SlotGameToast toast;

        public tk2dTextMesh muliplierTxt;
        public tk2dTextMesh freeSpinTxt;
        public tk2dTextMesh scatterBonusTxt;
        public UnityEngine.SpriteRenderer[] freespinObj;
        public UnityEngine.Sprite[] freespinTxt;

        [UnityEngine.Header("Climax Event")]
        public UnityEngine.GameObject[] reelClimaxFrame;

        [UnityEngine.SerializeField]
        private UnityEngine.AudioClip[] reelClimaxSoundSet;

        private ICustomAudioV2 customAudioV2 = null;

        #region Override Function
        protected override void Start()
        {
            base.Start();
        }

        private void OnEnable()
        {
            // These are static events, so they are removed again in OnDisable. Otherwise the
            // events would keep calling this instance after it is disabled.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += this.InitializeJackpot;
            Room5300SpinManager.OnAssignFreeSpinInfo += this.AssignScatterBonusTxt;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room5300SpinManager.OnAssignFreeSpinInfo -= this.AssignScatterBonusTxt;
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= this.InitializeJackpot;
        }

        /// <summary>
        /// An invalid jackpot hands control straight back through onFinishedAction. A valid one
        /// passes the same callback to jackpotGame, which then decides when to call it.
        /// </summary>
        void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // invalid jackpot
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            // In this class inJackpotMode is set to true only here and reset to false only in
            // Awake.
            this.inJackpotMode = true;

            // stop win anim
            playController.ShowPanel(false);

            // The jackpot fades the win BGM out, and the win panel is hidden just before.
            WinBgmGameAudioManager win = (WinBgmGameAudioManager)audioManager;
            win.PlayBGMFadeOut();

            jackpotGame.gameObject.SetActive(true);

            // start spinning for Jackpot Game
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        public override void ShowBigWin()
        {
            // The big-win display is found as an ICustomBigWin component on bigWinContent and gets
            // the spin's total win.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        protected override void Awake()
        {
            base.Awake();
            this.inJackpotMode = false;
            // When isWinBgm is set, the normal win BGM is chosen as soon as the object wakes.
            if (isWinBgm)
            {
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm);
            }

            // Registers this instance as the ILanguageManager whose ChangeLanguage receives
            // LanguageData.
            ValbeTia.Utils.LanguageManager.Register(this);
        }

        public override void CancelCoinBgm()
        {
            // GetCustomAudioV2 creates the audio helper if it does not exist yet, so this call
            // works even before any other audio call.
            this.GetCustomAudioV2().StopSfx();

            // play fade out win bgm
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }

        #region ILanguageManager
        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            foreach (var s in freespinObj)
            {
                // The locale code is used as an index, so freespinTxt needs one sprite for each
                // locale value.
                s.sprite = freespinTxt[(int)data.localeCode];
            }

            this.toast.UpdateLocaleData(data.room5300NormToast, data.room5300FreeToast, data.room5300SpinningToast);
        }

        #endregion

        #region ICustomEffect

        public UnityEngine.GameObject[] customReelClimax
        {
            get
            {
                return this.reelClimaxFrame;
            }
        }

        /// <summary>
        /// Moves the climax highlight from the previous reel to this one: reelIndex 3 hides frame 2
        /// and shows frame 3. reelIndex must be at least 1 and less than the frame count.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int index = reelIndex;

            if (this.reelClimaxFrame != null)
            {

                this.reelClimaxFrame[index - 1].SetActive(false);
                this.reelClimaxFrame[index].SetActive(true);

            }

        }

        public void ResetCustomReelClimax()
        {
            if (this.reelClimaxFrame != null)
            {
                for (int i = 0; i < this.reelClimaxFrame.Length; i++)
                {
                    this.reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public UnityEngine.AudioClip GetClimaxSoundSet(int index = 0)
        {
            // The clip comes from the audio manager's reelClimaxSequences at index, which defaults
            // to 0.
            return this.audioManager.clip.reelClimaxSequences[index];
        }
        #endregion

        protected override void ReadyToPlay()
        {
            // Cleared before the base method runs, so the base logic sees false.
            this.isLastLogin = false;

            base.ReadyToPlay();
        }

        #region ISupportToastMessage

        public UnityEngine.GameObject ToastMessageObject()
        {
            return this.toast.gameObject;
        }
        #endregion

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created on first use and then reused. isWinBgm at that moment fixes which kind is
            // built.
            if (customAudioV2 == null)
            {
                if (isWinBgm)
                {
                    customAudioV2 = new WinBgmCustomAudioV2(this.audioManager, this);
                }
                else
                {
                    customAudioV2 = new WinLineCustomAudioV2(this.audioManager, this);
                }
            }
            return customAudioV2;
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            // Names of the scene objects this machine needs.
            string[] required = { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };

            return required;
        }

        public override int[] LineBetValues()
        {
            // A valid personalized bet limit replaces the 11 default line-bet steps.
            if (personalizeBetLimit.IsValid())
            {
                return personalizeBetLimit.lineBets;
            }
            return new int[] { 1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500 };
        }

        public override int TotalLines()
        {
            return 40;
        }

        public override int Rows()
        {
            return 4;
        }

        public override int[][] LineDefinition()
        {
            // Each entry is one payline: five row indexes (0 to 3), one per reel from left to
            // right. {1,1,1,1,1} runs straight across row 1. {1,2,3,2,1} drops to row 3 at the
            // middle reel and comes back. There are 40 entries, matching TotalLines.
            int[][] lineDefinition = {  
                new int[5]{1,1,1,1,1},
                new int[5]{2,2,2,2,2},
                new int[5]{0,0,0,0,0},
                new int[5]{3,3,3,3,3},

                new int[5]{1,2,3,2,1},
                new int[5]{2,1,0,1,2},
                new int[5]{0,0,1,2,3},
                new int[5]{3,3,2,1,0},

                new int[5]{1,0,0,0,1},
                new int[5]{2,3,3,3,2},
                new int[5]{0,1,2,3,3},
                new int[5]{3,2,1,0,0},

                new int[5]{1,0,1,2,1},
                new int[5]{2,3,2,1,2},
                new int[5]{0,1,0,1,0},
                new int[5]{3,2,3,2,3},

                new int[5]{1,2,1,0,1},
                new int[5]{2,1,2,3,2},
                new int[5]{0,1,1,1,0},
                new int[5]{3,2,2,2,3},

                new int[5]{1,1,2,3,3},
                new int[5]{2,2,1,0,0},
                new int[5]{1,1,0,1,1},
                new int[5]{2,2,3,2,2},

                new int[5]{1,2,2,2,3},
                new int[5]{2,1,1,1,0},
                new int[5]{0,0,1,0,0},
                new int[5]{3,3,2,3,3},

                new int[5]{0,1,2,2,3},
                new int[5]{3,2,1,1,0},
                new int[5]{0,0,0,1,2},
                new int[5]{3,3,3,2,1},

                new int[5]{1,0,0,1,2},
                new int[5]{2,3,3,2,1},
                new int[5]{0,1,1,2,3},
                new int[5]{3,2,2,1,0},

                new int[5]{1,0,1,2,3},
                new int[5]{2,3,2,1,0},
                new int[5]{0,1,2,3,2},
                new int[5]{3,2,1,0,1}

            };

            return lineDefinition;
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P054);
        }
        #endregion

        #region Free Spin
        private void AssignScatterBonusTxt(int scatterAmount, int freeSpinAmount, int multiplierAmount)
        {
            // Split Scatter Amount Display
            if (scatterAmount < 10000)
                this.scatterBonusTxt.text = scatterAmount.ToString();
            else if (scatterAmount >= 10000 && scatterAmount < 1000000)
            {
                int k = scatterAmount / 1000;
                this.scatterBonusTxt.text = k.ToString() + "k";
            }

            else
            {
                int m = scatterAmount / 1000000;
                this.scatterBonusTxt.text = m.ToString() + "M";
            }
            this.freeSpinTxt.text = freeSpinAmount.ToString();
            this.muliplierTxt.text = multiplierAmount.ToString();
        }
        #endregion
    }
}
