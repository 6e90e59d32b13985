/*
 * A slot room built on the P031 layout that adds a jackpot mini-game, win sounds scaled to the win
 * size, translated toast texts and per-reel climax frames. Jackpot events from Room3000SpinManager
 * are subscribed in OnEnable and removed in OnDisable. InitializeJackpot hides the play panel and
 * hands control, with the finish callback, to jackpotGame. The win-sound methods pick a random
 * clip from a tier chosen by total win against total bet and return its length in seconds. Awake
 * registers with LanguageManager so ChangeLanguage can update the toast.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine {
	public class SlotRoom3000FuMan : SlotMachineP031, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManagerV2 jackpotGame;
        /// <summary>
        /// Set when a jackpot starts; in this class it is reset only in Awake.
        /// </summary>
        public bool inJackpotMode;

        [SerializeField]
        SlotGameToast toast;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]AudioClip[] reelClimaxSoundSet;


        #region ANIMATION_AND_SOUND

        #endregion

        #region UNITY_DEFAULT_METHODS
        private void OnEnable() {
			Room3000SpinManager.OnTriggerJackpotEventRoom3000 += InitializeJackpot;
		}
		protected override void OnDisable ()
		{
			base.OnDisable ();
			Room3000SpinManager.OnTriggerJackpotEventRoom3000 -= InitializeJackpot;
		}

        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // Type -1 or a zero or negative amount means no jackpot: the callback runs at once and
            // nothing else changes.
            if (jackpotType == -1 || jackpotWinAmount <= 0) {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;
			// The play panel is hidden before the jackpot game is activated, and jackpotGame
			// receives the callback to run when it ends.
			SM_PlayControllerManager.Instance.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
			jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);			
		}

		protected override void Awake ()
		{
			base.Awake ();
            inJackpotMode = false;

			LanguageManager.Register(this);
		}
		#endregion

		public override void ShowBigWin ()
		{
			// Shows the big-win content for this spin's total win, with the second argument fixed
			// at 0.
			bigWinContent.GetComponent<ICustomBigWin> ().ShowBigWinContent (spinManager.slotdata.totalWin, 0);
		}

		public float AllWinSfx () 
        {
			float clipTime = 0;
			// In auto spin, or while auto spins remain (a count above zero or -1), a random basic
			// line clip always plays and the tiers are skipped.
			if(spinManager.currentMode == SpinMode.AutoSpin || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount  == -1 ) {
				AudioClip line = audioManager.clip.lineSfx[Random.Range(0,audioManager.clip.lineSfx.Length)];
				audioManager.asWinLine.clip = line;
				audioManager.asWinLine.Play ();
				return line.length;
			}
			// Tiers: a win below the bet gets lineSfx, a win from the bet up to under four times
			// the bet gets lineWin2Sfx, and larger wins get lineWin3Sfx. For example, bet 100 and
			// win 250 picks lineWin2Sfx.
			if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
				{
					AudioClip line = audioManager.clip.lineSfx[Random.Range(0,audioManager.clip.lineSfx.Length)];
					audioManager.asWinLine.clip = line;
					clipTime = line.length;
				}
			else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
				{
					audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0,audioManager.clip.lineWin2Sfx.Length)];
					clipTime = audioManager.asWinLine.clip.length;
				}
			else
				{
					audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0,audioManager.clip.lineWin3Sfx.Length)];
					clipTime = audioManager.asWinLine.clip.length;
				}
			
			audioManager.asWinLine.Play ();
			return clipTime;
			
		}

		public float FiveOfAKindSfx() {
			// Only a six-of-a-kind result plays the fiveOfAKind clip; any other result plays
			// nothing and returns 0.
			if(spinManager.slotdata.totalWinOfAKind == 6)
			{
				audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
				return audioManager.clip.fiveOfAKind.length;
			}
			
			return 0;
		}

		public float GeneralWinSfx()
		{
			float clipTime = 0;
			if(spinManager.currentMode == SpinMode.AutoSpin || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount  == -1 ) {
				// During a big win no line clip is started; the method only returns the big-win
				// clip's length.
				if(spinManager.inBigWin) {clipTime = audioManager.clip.bigWinSfx.length; return clipTime;}
				AudioClip line = audioManager.clip.lineSfx[Random.Range(0,audioManager.clip.lineSfx.Length)];
				audioManager.asWinLine.clip = line;
				audioManager.asWinLine.Play ();
				return line.length;
			}

			if(spinManager.inBigWin) {clipTime = audioManager.clip.bigWinSfx.length; return clipTime;}
			
			if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
				{
					AudioClip line = audioManager.clip.lineSfx[Random.Range(0,audioManager.clip.lineSfx.Length)];
					audioManager.asWinLine.clip = line;
					clipTime = line.length;
				}
			else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
				{
					audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0,audioManager.clip.lineWin2Sfx.Length)];
					clipTime = audioManager.asWinLine.clip.length;
				}
			else
				{
					audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0,audioManager.clip.lineWin3Sfx.Length)];
					clipTime = audioManager.asWinLine.clip.length;
				}
			
			audioManager.asWinLine.Play ();
			return clipTime;
		}

		/// <summary>
		/// Left empty, so stopping effects through this interface does nothing here.
		/// </summary>
		public void StopSfx()
		{
		}

        public void ChangeLanguage(LanguageData data)
        {
            toast.UpdateLocaleData(data.room3000NormToast, data.room3000FreeToast, 
                                    data.room3000SpinningToast);
        }
        #region CUSTOM_CLIMAX_EVENT
        public GameObject[] customReelClimax => reelClimaxFrame;
        public void PlayCustomReelClimax(int reelIndex)
        {
                int ind = reelIndex;
                if(reelClimaxFrame != null) {
                // Turns off the previous reel's frame and turns on this one, so reelIndex must be
                // at least 1 and below the array length.
                reelClimaxFrame [ind - 1].SetActive(false);
                reelClimaxFrame [ind].SetActive(true);
                }
        }
        
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Every climax frame is switched off.
                for(int i = 0; i < reelClimaxFrame.Length;i++){
                    reelClimaxFrame[i].SetActive(false);
                }
            }   
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
                // The clip comes from audioManager.clip.reelClimaxSequences at index, which
                // defaults to the first entry.
                return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion

    }

}
