/*
 * Sets up this room's slot machine: a 4-row, 6-column grid with 50 fixed paylines and an 11-step
 * line bet table, plus jackpot entry, big-win display, reel climax frames, locale switching and
 * audio strategy selection. Jackpot entry is event driven. OnEnable subscribes InitializeJackpot
 * to ReelSpinManagerV3.OnTriggerJackpotEventV2 and OnDisable unsubscribes it. The handler either
 * finishes at once or hides the play panel, fades the BGM and hands control to jackpotGame.
 * GetCustomAudioV2 builds its audio helper once, chosen by isWinBgm, and then reuses it.
 * SlotRoom5000Buffalo only adds a log line before DoSpin.
 */
using System;
using UnityEngine;
using OneSDK.Slot;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP051 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        // Bonus Game
        public GameObject         bigWinContent;
        public JackpotGameManager jackpotGame;
        public bool               inJackpotMode;
        [SerializeField]
        SlotGameToast             toast;
        Coroutine                 coinLoopBgm;
        
        // Free Spin
        public SpriteRenderer[] freespinObj;
        public Sprite[]         freespinTxt;

        // ReelClimax
        [Header("Climax Event")]
        public GameObject[]    reelClimaxFrame;
        [SerializeField]
        AudioClip[]            reelClimaxSoundSet;
        ICustomAudioV2         customAudioV2;

        void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A type of −1 or a non-positive amount means no jackpot. The finish action runs at
            // once and inJackpotMode is left as it is.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;

            playController.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();

            // The jackpot game is activated before it is initialised, and it receives the finish
            // action along with the type and amount.
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // With isWinBgm set, the win BGM is switched to normalWinBgm at startup.
            if (this.isWinBgm)
            {
                ((WinBgmGameAudioManager)this.audioManager).ChangeWinBgm(this.audioManager.clip.normalWinBgm, true);
            }
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>()
                .ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override void CancelCoinBgm()
        {
            // Stops SFX through the audio helper, which GetCustomAudioV2 creates on first use, and
            // then calls WinBgmFadeInOut with false.
            this.GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)this.audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (var r in freespinObj)
            {
                // The locale code's numeric value indexes freespinTxt, so the sprites must be
                // stored in LocaleCode order.
                r.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData(data.room5000NormToast, data.room5000FreeToast, data.room5000SpinningToast);
        }

        #region CUSTOM REEL CLIMAX
        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }

        // Play reel climax event
        public void PlayCustomReelClimax(int reelIndex)
        {
            int index = reelIndex;
            if (reelClimaxFrame != null)
            {
                // Hides the previous reel's frame and shows this reel's frame, so reelIndex must
                // be at least 1.
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);
            }
        }

        // Reset climax effects to default
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive (false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads the sequence from the audio manager's clip set.
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion

        // Exit freespin handling on login screen
        protected override void ReadyToPlay()
        {
            this.isLastLogin = false;
            base.ReadyToPlay();
        }

        public GameObject ToastMessageObject()
        {
            return this.toast.gameObject;
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created on first use; later calls return the same instance even if isWinBgm changes.
            if (this.customAudioV2 == null)
            {
                if (this.isWinBgm)
                {
                    this.customAudioV2 = new WinBgmCustomAudioV2(this.audioManager, this);
                }
                else
                {
                    this.customAudioV2 = new WinLineCustomAudioV2(this.audioManager, this);
                }
            }
            return this.customAudioV2;
        }

        public override int Rows()
        {
            return 4;
        }

        public override int Cols()
        {
            return 6;
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            string[] slotMachineRequiredObjects =
            {
                "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2"
            };

            return slotMachineRequiredObjects;
        }

        public override int[] LineBetValues()
        {
            // Eleven bet steps, from 1 up to 2000.
            return new int[]{1, 2, 4, 10, 20, 40, 100, 200, 400, 1000, 2000};
        }

        public override int TotalLines()
        {
            // Matches the 50 rows that LineDefinition returns.
            return 50;
        }

        public override int[][] LineDefinition()
        {
            // Each row is one payline, and entry j is the row index (0 to 3) on reel j. For
            // example, {0,1,2,2,1,0} goes from row 0 to row 2 and back across the 6 reels.
            return new int[][]{
                new int[]{1, 1, 1, 1, 1, 1},
                new int[]{2, 2, 2, 2, 2, 2},
                new int[]{0, 0, 0, 0, 0, 0},
                new int[]{3, 3, 3, 3, 3, 3},
                new int[]{0, 1, 2, 2, 1, 0},
                new int[]{3, 2, 1, 1, 2, 3},
                new int[]{1, 2, 3, 3, 2, 1},
                new int[]{2, 1, 0, 0, 1, 2},
                new int[]{0, 1, 0, 0, 1, 0},
                new int[]{3, 2, 3, 3, 2, 3},
                new int[]{1, 0, 1, 1, 0, 1},
                new int[]{2, 3, 2, 2, 3, 2},
                new int[]{1, 2, 1, 1, 2, 1},
                new int[]{2, 1, 2, 2, 1, 2},
                new int[]{0, 0, 1, 1, 0, 0},
                new int[]{3, 3, 2, 2, 3, 3},
                new int[]{1, 1, 2, 2, 1, 1},
                new int[]{2, 2, 1, 1, 2, 2},
                new int[]{2, 2, 3, 3, 2, 2},
                new int[]{1, 1, 0, 0, 1, 1},
                new int[]{1, 2, 2, 2, 2, 1},
                new int[]{2, 1, 1, 1, 1, 2},
                new int[]{1, 0, 0, 0, 0, 1},
                new int[]{2, 3, 3, 3, 3, 2},
                new int[]{3, 2, 2, 2, 2, 3},
                new int[]{0, 1, 1, 1, 1, 0},
                new int[]{2, 0, 0, 0, 0, 2},
                new int[]{1, 3, 3, 3, 3, 1},
                new int[]{3, 1, 1, 1, 1, 3},
                new int[]{0, 2, 2, 2, 2, 0},
                new int[]{2, 2, 0, 0, 2, 2},
                new int[]{1, 1, 3, 3, 1, 1},
                new int[]{0, 0, 2, 2, 0, 0},
                new int[]{3, 3, 1, 1, 3, 3},
                new int[]{3, 3, 0, 0, 3, 3},
                new int[]{0, 0, 3, 3, 0, 0},
                new int[]{3, 2, 1, 0, 0, 0},
                new int[]{0, 1, 2, 3, 3, 3},
                new int[]{0, 0, 0, 1, 2, 3},
                new int[]{3, 3, 3, 2, 1, 0},
                new int[]{2, 1, 0, 0, 0, 0},
                new int[]{1, 2, 3, 3, 3, 3},
                new int[]{0, 0, 0, 0, 1, 2},
                new int[]{3, 3, 3, 3, 2, 1},
                new int[]{3, 2, 1, 1, 1, 1},
                new int[]{0, 1, 2, 2, 2, 2},
                new int[]{1, 1, 1, 1, 2, 3},
                new int[]{2, 2, 2, 2, 1, 0},
                new int[]{1, 3, 0, 0, 3, 1},
                new int[]{2, 0, 3, 3, 0, 2}
            };
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P051.JackpotName();
        }

    }

    public class SlotRoom5000Buffalo : SlotMachineP051, ISlotGame
    {
        public override void DoSpin()
        {
            // Logs a warning on every spin, then spins exactly as the base class does.
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
