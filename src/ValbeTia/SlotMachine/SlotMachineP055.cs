/*
 * Sets up a slot machine on top of SlotMachineCore with nine fixed paylines over five reels and
 * rows 0 to 2, a bet ladder, a jackpot name and required scene objects. While enabled it listens
 * for the reel spin manager's jackpot event and hands the jackpot to a JackpotGameManager. It also
 * sends language changes to the free-spin sprites and the toast, lights one reel climax frame at a
 * time, and lazily builds a custom audio helper that matches the win-BGM mode. The subclass at the
 * end only logs before spinning.
 */
using System;
using OneSDK.Slot;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Debug = UnityEngine.Debug;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP055 : SlotMachineCore, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;

        [SerializeField] private SlotGameToast toast;

        private Coroutine coinLoopBgm;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")] public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        private ICustomAudioV2 customAudioV2;


        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so each enable adds one handler to the static
            // event and a disabled machine receives none.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A type of -1 or a non-positive amount means there is no jackpot; the completion
            // action runs at once so the caller's flow continues.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                if (onFinishedAction != null) onFinishedAction();
                return;
            }

            // Otherwise the panel is hidden, the music fades out, and the completion action goes
            // on to the jackpot game; the cast needs a WinBgmGameAudioManager.
            playController.ShowPanel(false);

            ((WinBgmGameAudioManager) audioManager).PlayBGMFadeOut();

            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>()
                .ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        protected override void Awake()
        {
            base.Awake();

            // With win BGM on, the audio manager must be a WinBgmGameAudioManager, or the cast
            // throws.
            if (isWinBgm) ((WinBgmGameAudioManager) audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm);
            LanguageManager.Register(this);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager) audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // freespinTxt is indexed by the integer value of the locale code, so it needs one
            // sprite per locale in that order; every free-spin renderer gets the same sprite.
            foreach (var obj in freespinObj) obj.sprite = freespinTxt[(int) data.localeCode];
            toast.UpdateLocaleData(data.room5400NormToast, data.room5400FreeToast, data.room5400SpinningToast);
        }

        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Turns off the previous reel's frame and lights this one, so only the current climax
        /// reel's frame shows; reelIndex must be at least 1 because index minus one is read.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            var reelClimaxIndex = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[reelClimaxIndex - 1].SetActive(false);
                reelClimaxFrame[reelClimaxIndex].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
                foreach (var t in reelClimaxFrame)
                    t.SetActive(false);
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Taken from the audio manager's reelClimaxSequences, so index must fall within that
            // array.
            return audioManager.clip.reelClimaxSequences[index];
        }

        protected override void ReadyToPlay()
        {
            isLastLogin = false;
            base.ReadyToPlay();
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created once on first use; the value of isWinBgm at that moment decides the type,
            // and later calls return the same instance.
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
            var requiredObjects = new[]
                {"SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2"};
            return requiredObjects;
        }

        public override int[] LineBetValues()
        {
            // A valid personalized limit replaces the default ladder of 13 line bets, from 1 to
            // 10000.
            if (personalizeBetLimit.IsValid()) return personalizeBetLimit.lineBets;
            return new[] {1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000};
        }

        public override int TotalLines()
        {
            // Must match the nine paylines returned by LineDefinition.
            return 9;
        }

        public override int[][] LineDefinition()
        {
            // Each inner array is one payline and gives the row index, 0 to 2, it crosses on each
            // of the five reels; for example {0, 1, 2, 1, 0} goes from row 0 to row 2 at the
            // middle reel and back.
            var lineDef = new[]
            {
                new[] {1, 1, 1, 1, 1},
                new[] {0, 0, 0, 0, 0},
                new[] {2, 2, 2, 2, 2},
                new[] {0, 1, 2, 1, 0},
                new[] {2, 1, 0, 1, 2},
                new[] {0, 0, 1, 0, 0},
                new[] {2, 2, 1, 2, 2},
                new[] {1, 2, 2, 2, 1},
                new[] {1, 0, 0, 0, 1}
            };
            return lineDef;
        }
        
        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P055.JackpotName();
        }
    }

    public class SlotRoom5400PanJinLian : SlotMachineP055, ISlotGame
    {
        public override void DoSpin()
        {
            Debug.LogWarning("Spin");
            base.DoSpin();
        }
    }
}
