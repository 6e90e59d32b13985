/*
 * Slot machine for room 4000 with four rows. While enabled it listens for the spin manager's
 * jackpot trigger; a valid jackpot sets inJackpotMode, hides the play panel, fades out the
 * background music and hands off to the JackpotGameManager. Big wins are shown through the
 * ICustomBigWin on bigWinContent. It also swaps localized free-spin sprites and toast texts, moves
 * the reel climax frame, and lazily creates a shared WinBgmCustomAudioV2.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom4000ProfMouse : SlotMachineP041, ICustomEffect, ISupportCustomAudioV2, ILanguageManager
    {
		[SerializeField] private SlotGameToast toast;
		private Coroutine coinLoopBgm;

		public GameObject bigWinContent;

		public SpriteRenderer[] freespinObj;
		public Sprite[] freespinTxt;

		public JackpotGameManager jackpotGame;
		public bool inJackpotMode;

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
			// Selects the normal win background music at start-up, before any spin.
			WinBgmGameAudioManager.ChangeWinBgmWith (audioManager, audioManager.clip.normalWinBgm, true);
			LanguageManager.Register (this);
        }

        void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
			base.OnDisable ();

            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
        }

        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // Invalid jackpots complete at once without setting inJackpotMode or hiding the panel.
            if (jackpotType == -1 || jackpotWinAmount <= 0) {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;
			playController.ShowPanel (false);

            audioManager.PlayBGMFadeOut();

            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

		public override void ShowBigWin ()
		{
			// The popup counts the spin's totalWin up from 0.
			bigWinContent.GetComponent<ICustomBigWin> ().ShowBigWinContent (spinManager.slotdata.totalWin, 0);
		}

        public override int Rows()
        {
            return 4;
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        public void ChangeLanguage (LanguageData data)
		{
			foreach (SpriteRenderer freespinText in freespinObj) {
				// freespinTxt is indexed by the LocaleCode value, so its order must match the
				// enum's numbering.
				freespinText.sprite = freespinTxt[(int)data.localeCode];
			}

			toast.UpdateLocaleData (data.room4000NormToast, data.room4000FreeToast, data.room4000SpinningToast);
		}

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] AudioClip[] reelClimaxSoundSet;

		public GameObject[] customReelClimax
		{
			get
			{
				return reelClimaxFrame;
			}
		}

		/// <summary>
		/// Turns off the previous reel's frame and turns on this one. reelIndex must be at least 1
		/// and below the array length.
		/// </summary>
		public void PlayCustomReelClimax(int reelIndex){
			int idx = reelIndex;

			if (reelClimaxFrame != null) {
				reelClimaxFrame [idx - 1].SetActive (false);
				reelClimaxFrame [idx].SetActive (true);	
			}
		}

		public void ResetCustomReelClimax()
		{
			if (reelClimaxFrame != null) {
				for (int i = 0; i < reelClimaxFrame.Length; i++) {
					reelClimaxFrame [i].SetActive (false);
				}
			}
		}

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Returns the clip at index from the audio manager's reelClimaxSequences.
            return audioManager.clip.reelClimaxSequences[index];
        }

        protected override void ReadyToPlay()
        {
            // Cleared before the base setup runs, so the base setup sees false.
            isLastLogin = false;
            base.ReadyToPlay();
        }

        ICustomAudioV2 customAudioV2;

        public ICustomAudioV2 GetCustomAudioV2()
        {
            // Created on first request and reused afterwards; CancelCoinBgm also goes through this
            // accessor.
            if (customAudioV2 == null)
            {
                customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
            }

            return customAudioV2;
        }
    }
}
