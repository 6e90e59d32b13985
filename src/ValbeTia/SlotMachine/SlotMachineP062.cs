/*
 * Configures a slot machine of five reels and four rows with 40 pay lines on top of
 * SlotMachineCore: it supplies the line shapes, bet steps, required scene objects and jackpot
 * name, and adds big-win, climax-frame, language and custom-audio hooks. The ReelSpinManagerV3
 * jackpot event is handled only while the component is enabled; a real jackpot hides the play
 * panel, fades the BGM and hands the finish callback to jackpotGame. The custom audio helper is
 * chosen from isWinBgm on the first GetCustomAudioV2 call and reused after that.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	/* This code is for ValbeTia.SlotMachine*/
	public class SlotMachineP062 : SlotMachineCore, ISupportCustomAudioV2, ICustomEffect, ILanguageManager
	{
	    public GameObject bigWinContent;
	    public Game.JackpotGameManager jackpotGame;

        [SerializeField]
        private SlotGameToast toast;

        private Coroutine coinLoopBgm;

        public SpriteRenderer[] freespinObj;
		public Sprite[] freespinTxt;

        [Header("Climax Event")]
    	public GameObject[] reelClimaxFrame;
		[SerializeField]
		private AudioClip[] reelClimaxSoundSet;

		/// <summary>
		/// Paired with the removal in OnDisable, so re-enabling the machine does not add the
		/// handler twice.
		/// </summary>
		private void OnEnable() {
			ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
		}

		protected override void OnDisable() {
			base.OnDisable();
			ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
		}

        /// <summary>
        /// Type -1 or a non-positive amount means no jackpot, and the callback runs at once so the
        /// spin flow carries on; otherwise the callback goes to jackpotGame.InitializeJackpot
        /// instead of being called here.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction =  null) {
			if (jackpotType == -1 || jackpotWinAmount <= 0) {
				if (onFinishedAction != null) {
					onFinishedAction();
				}
				return;
			}
			playController.ShowPanel(false);
			audioManager.PlayBGMFadeOut();
			jackpotGame.gameObject.SetActive(true);
			jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake() {
			base.Awake();
            if (isWinBgm) {
                ((WinBgmGameAudioManager)audioManager).ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }
			LanguageManager.Register (this);
		}

		/// <summary>
		/// Plays the enter-free-spin clip on multi-source 0 as the big-win cue and passes the
		/// spin's total win to the ICustomBigWin component that bigWinContent must carry.
		/// </summary>
		public override void ShowBigWin() {
	    	audioManager.PlaySfx(audioManager.clip.enterFreeSpinSfx, audioManager.asMultiSource[0]);
	        bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
	    }

		/// <summary>
		/// The cast requires audioManager to be a WinBgmGameAudioManager.
		/// </summary>
		public override void CancelCoinBgm() {
	        GetCustomAudioV2().StopSfx();
			((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }
		/// <summary>
		/// freespinTxt is indexed by the numeric locale code, so it needs one sprite per LocaleCode
		/// value in enum order.
		/// </summary>
		public void ChangeLanguage(LanguageData data) {
			foreach(SpriteRenderer g in freespinObj) {
				g.sprite = freespinTxt[(int)data.localeCode];
			}
            toast.UpdateLocaleData(data.room6100NormToast, data.room6100FreeToast, data.room6100SpinningToast);
		}

		// If the machine supports the climax event
		public GameObject[] customReelClimax {
			get { return reelClimaxFrame; }
		}
		// Custom to run for climax event animation (Generic to all games)
		public void PlayCustomReelClimax(int reelIndex) {
			int i = reelIndex;
			if (reelClimaxFrame != null) {
				reelClimaxFrame[i-1].SetActive(false);
				reelClimaxFrame[i].SetActive(true);
			} else {
				return;
			}
		}
		// Custom to stop climax event animation (Generic to all games)
		public void ResetCustomReelClimax() {
			if (reelClimaxFrame != null) {
				int f = reelClimaxFrame.Length;
				for (int j = 0; j < f; j++) {
					reelClimaxFrame[j].SetActive(false);
				}
			} else {
				return;
			}
		}
		/// <summary>
		/// Returns the clip at index from audioManager.clip.reelClimaxSequences, the first one by
		/// default.
		/// </summary>
		public AudioClip GetClimaxSoundSet(int index = 0) {
			return audioManager.clip.reelClimaxSequences[index];
		}

		/* Start Frame 4 rows */
		public override int Rows(){
			return 4;
		}
		protected override void ReadyToPlay(){
			isLastLogin = false;
			base.ReadyToPlay();
		}
		public GameObject ToastMessageObject () {
			return toast.gameObject;
		}

		private ICustomAudioV2 customAudioV2;
        public ICustomAudioV2 GetCustomAudioV2()
        {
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

        protected override string[] GetSlotMachineRequiredObjects() {
            string[] array = { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
            return array;
        }

        /// <summary>
        /// A valid personalised bet limit replaces the default steps from 1 to 2500.
        /// </summary>
        public override int[] LineBetValues() {
            if (personalizeBetLimit.IsValid()) {
                return personalizeBetLimit.lineBets;
            }
			return new int[] {1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500};			
		}
		/// <summary>
		/// Matches the 40 rows returned by LineDefinition.
		/// </summary>
		public override int TotalLines() {
			return 40;
		}
        /// <summary>
        /// Each row is one pay line, and entry k is the row index (0 to 3) used on reel k; for
        /// example, {0, 1, 2, 1, 0} takes rows 0, 1, 2, 1, 0 across the five reels, a V shape.
        /// </summary>
        public override int[][] LineDefinition() {
            int[][] tempLine = new int[][]
			{
				new int[]{0, 0, 0, 0, 0},
				new int[]{1, 1, 1, 1, 1},
				new int[]{2, 2, 2, 2, 2},
				new int[]{3, 3, 3, 3, 3},
				new int[]{0, 0, 0, 1, 2},
				new int[]{3, 3, 3, 2, 1},
				new int[]{1, 1, 1, 2, 3},
				new int[]{2, 2, 2, 1, 0},
				new int[]{0, 1, 2, 2, 2},
				new int[]{3, 2, 1, 1, 1},
				new int[]{2, 1, 0, 0, 0},
				new int[]{1, 2, 3, 3, 3},
				new int[]{0, 1, 2, 1, 0},
				new int[]{3, 2, 1, 2, 3},
				new int[]{2, 1, 0, 1, 2},
				new int[]{1, 2, 3, 2, 1},
				new int[]{0, 1, 2, 3, 3},
				new int[]{3, 2, 1, 0, 0},
				new int[]{3, 3, 2, 1, 0},
				new int[]{0, 0, 1, 2, 3},
				new int[]{1, 0, 1, 2, 3},
				new int[]{2, 3, 2, 1, 0},
				new int[]{3, 2, 1, 0, 1},
				new int[]{0, 1, 2, 3, 2},
				new int[]{0, 0, 1, 2, 2},
				new int[]{3, 3, 2, 1, 1},
				new int[]{1, 1, 2, 3, 3},
				new int[]{2, 2, 1, 0, 0},
				new int[]{1, 2, 1, 0, 1},
				new int[]{2, 1, 2, 3, 2},
				new int[]{1, 0, 1, 2, 1},
				new int[]{2, 3, 2, 1, 2},
				new int[]{0, 1, 1, 1, 0},
				new int[]{3, 2, 2, 2, 3},
				new int[]{1, 0, 0, 0, 1},
				new int[]{2, 3, 3, 3, 2},
				new int[]{1, 2, 2, 2, 1},
				new int[]{2, 1, 1, 1, 2},
				new int[]{1, 2, 1, 2, 1},
				new int[]{2, 1, 2, 1, 2}
			};
			return tempLine;
        }

		public override string JackpotName() {
			return GameServerExtension.JackpotName (OneSGameServer.GameServer.P062);
		}
	}
}
