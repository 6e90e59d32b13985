/*
 * Room machine built on SlotMachineP032 that adds a jackpot mini-game, localized free-spin art and
 * toasts, per-reel climax frames, and win audio tiered by payout. Objects in
 * objectToActiveWhenReady are hidden in Awake and shown again in ReadyToPlay. While enabled it
 * listens for the room spin manager's jackpot event. A valid jackpot hides the play panel and
 * hands control, together with the completion callback, to jackpotGame. Win sounds go through
 * audioManager's shared asWinLine source, and each sound method returns the length of its clip so
 * the caller can time the next step.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game.Phase;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Localization;
using ValbeTia.Tutorial;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.InGame;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3100FiveElement : SlotMachineP032, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        public GameObject[] objectToActiveWhenReady;
        /// <summary>
        /// Set to true when a jackpot starts; in this class it is cleared only in Awake.
        /// </summary>
        public bool inJackpotMode;

        [SerializeField] SlotGameToast toast;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            Room3100SpinManager.OnTriggerJackpotEventRoom3100 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room3100SpinManager.OnTriggerJackpotEventRoom3100 -= InitializeJackpot;
        }

        /// <summary>
        /// A jackpotType of -1 or a non-positive amount means there is no jackpot, so the callback
        /// runs at once. Otherwise the callback is forwarded to jackpotGame.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;
            // Hides the play controls while the jackpot game runs.
            SM_PlayControllerManager.Instance.ShowPanel(false);

            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        /// <summary>
        /// This override is empty, so calls to it do nothing for this room instead of running the
        /// base behaviour.
        /// </summary>
        public override void CancelCoinBgm()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // Registers with LanguageManager so this room can receive ChangeLanguage calls.
            LanguageManager.Register(this);

            foreach (GameObject obj in objectToActiveWhenReady)
            {
                obj.SetActive(false);
            }

        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0L);
        }

        /// <summary>
        /// This room always reports a single line.
        /// </summary>
        public override int TotalLines()
        {
            return 1;
        }

        public float AllWinSfx()
        {
            float audioClipLength = 0;
            // In mode 1 or during auto-spin (a positive count or -1), a random basic line clip
            // plays at once and the payout tiers are skipped.
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // Random.Range with int arguments excludes the upper bound, so any clip in the
                // array can be chosen.
                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                audioManager.asWinLine.Play();
                return lineSfx.length;
            }
            // Tiers by payout relative to the bet: below the bet gives lineSfx, from the bet up to
            // 4 times the bet gives lineWin2Sfx, and anything else gives lineWin3Sfx. With a bet
            // of 100, a win of 250 picks lineWin2Sfx and a win of 400 picks lineWin3Sfx. A
            // negative win also falls through to lineWin3Sfx.
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                audioClipLength = lineSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 4))
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                audioClipLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                audioClipLength = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return audioClipLength;
        }

        public float FiveOfAKindSfx()
        {
            // The clip plays only when totalWinOfAKind is exactly 5. Otherwise the method returns
            // 0, so no wait time is added.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0;
        }

        public float GeneralWinSfx()
        {
            float audioClipLength = 0;
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // During a big win no line clip is started; only the big-win clip's length is
                // returned, and this method does not play that clip.
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }
                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                audioManager.asWinLine.Play();
                return lineSfx.length;
            }
            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }
            // Uses the same payout tiers as AllWinSfx.
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                audioClipLength = lineSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 4))
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                audioClipLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                audioClipLength = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return audioClipLength;
        }

        /// <summary>
        /// Does nothing for this room.
        /// </summary>
        public void StopSfx()
        {
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (SpriteRenderer obj in freespinObj)
            {
                // freespinTxt is indexed by the numeric value of the locale code, so its order
                // must match the locale enum.
                obj.sprite = freespinTxt[(int)data.localeCode];
            }
            // Passes the room's normal and free-spin toast texts, plus the spinning toast text,
            // from data to the toast.
            toast.UpdateLocaleData(data.room3100NormToast, data.room3100FreeToast, data.room2900SpinningToast);
        }

        #region Custom Reel Climax - ICustomEffect
        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        /// <summary>
        /// reelIndex must be at least 1 and below the frame count, because the frame at reelIndex -
        /// 1 is also switched off.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int i = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[i - 1].SetActive(false); // Close previous. ex. Reel 3 - ON  --->  Reel 2 - OFF, Reel 3 - ON
                reelClimaxFrame[i].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every frame, whichever one was shown last.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        #endregion

        #region Custom Audio Source - ICustomAudioV2

        /// <summary>
        /// Reads climax clips from the audio manager's clip set; an out-of-range index throws.
        /// </summary>
        public AudioClip GetClimaxSoundSet(int index = 0) { return audioManager.clip.reelClimaxSequences[index]; }
        #endregion

        #region Phase
        protected override void ReadyToPlay()
        {
            // Cleared before base.ReadyToPlay runs.
            isLastLogin = false;
            base.ReadyToPlay();

            foreach (GameObject obj in objectToActiveWhenReady)
            {
                // The enter sound is triggered once for each object in the loop, at the same
                // moment that object is enabled.
                audioManager.PlaySfx(((Room3100AudioManager)audioManager).enterBasespinSfx, null, false);
                obj.SetActive(true);
            }
        }
        #endregion
    }
}
