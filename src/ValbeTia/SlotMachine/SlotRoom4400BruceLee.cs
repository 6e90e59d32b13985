/*
 * Room 4400 machine. While enabled, it listens for the spin manager's jackpot event and either
 * runs the jackpot game or finishes at once. Awake sets the win BGM and registers for language
 * changes, which swap the free spin sprites and toast texts. Reel climax frames are switched on
 * reel by reel and reset together. The custom audio helper is built lazily, as a win-BGM or
 * win-line variant.
 */
using DragonBones;
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom4400BruceLee : SlotMachineP045, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public Game.JackpotGameManager jackpotGame;
        public UnityArmatureComponent boss;
        public bool inJackpotMode;

        [SerializeField]
        SlotGameToast toast;

        Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField]
        AudioClip[] reelClimaxSoundSet;

        void OnEnable()
        {
            // The handler is added here and removed in OnDisable, so only an enabled room answers
            // the static event and re-enabling never stacks handlers.
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
            // Disabling also clears the DragonBones factory's cached data.
            UnityFactory.factory.Clear(true);
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A type of -1 or an amount of zero or less means no jackpot: the callback runs at
            // once and no jackpot state changes.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            // The callback goes to the jackpot game, which decides when the normal flow resumes;
            // the play panel is hidden and the BGM faded first.
            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // Win-BGM rooms start on the normal win BGM, passing true.
            if (isWinBgm)
            {
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            // The big win shows slotdata.totalWin through the ICustomBigWin component on
            // bigWinContent.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override void CancelCoinBgm()
        {
            // Sound effects are stopped through the same lazily built helper before the win BGM
            // fades.
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // freespinTxt is indexed by the locale code's numeric value, so it needs an entry for
            // each value used; every free spin sprite gets the same one.
            foreach (var element in freespinObj)
            {
                element.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData(data.room4400NormToast, data.room4400FreeToast, data.room4400SpinningToast);
        }

        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        public void PlayCustomReelClimax(int reelIndex)
        {
            // Moves the highlight one reel along: reelIndex 2 hides frame 1 and shows frame 2.
            int previous = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[previous - 1].SetActive(false);
                reelClimaxFrame[previous].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every climax frame, whichever reel was last lit.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // The clip comes from the audio manager's reelClimaxSequences at the given index.
            return audioManager.clip.reelClimaxSequences[index];
        }

        protected override void ReadyToPlay()
        {
            // Cleared before base.ReadyToPlay runs, so the base setup always sees it as false.
            isLastLogin = false;

            base.ReadyToPlay();
        }

        private void AnimateBruceLee()
        {

        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        ICustomAudioV2 customAudioV2;

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Built on first use and reused after that; the variant is fixed by isWinBgm at that
            // moment.
            if (customAudioV2 == null)
            {
                if (isWinBgm)
                {
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                }
                else
                {
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
                }
            }
            return customAudioV2;
        }
    }
}
