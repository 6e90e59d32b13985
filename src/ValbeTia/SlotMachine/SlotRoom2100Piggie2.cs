/*
 * Piggie room on SlotMachineP022 with 25 lines and 3 rows, a jackpot mini game, a custom big win
 * display, win sounds tiered by win-to-bet ratio, a localized toast and per-reel climax frames.
 * Room2100SpinManager raises its jackpot event, and InitializeJackpot then either calls back at
 * once or hides the play panel, sets inJackpotMode and hands the callback to the jackpot game. The
 * sound methods return clip lengths so callers can wait for them. Awake clears inJackpotMode and
 * registers the room with LanguageManager, which supplies the toast text through ChangeLanguage.
 */
using TMPro;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 2100
    /// </summary>
    public class SlotRoom2100Piggie2 : SlotMachineP022, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;

        public bool inJackpotMode;

        public Room2100FlipThreeJackpotGame jackpotGame;

        public GameObject jackpotTransition;

        public AudioClip jackpotTransitionAudio;

        [SerializeField]
        private SlotGameToast toast;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;


        private void OnEnable()
        {
            Room2100SpinManager.OnTriggerJackpotEventRoom2100 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room2100SpinManager.OnTriggerJackpotEventRoom2100 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // A type of -1 or a win of 0 or less skips the mini game and calls back at once, so
            // the spin flow can continue.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);

            jackpotGame.gameObject.SetActive(true);
            // The finish callback is passed on, so the jackpot game decides when the spin flow
            // resumes.
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom2100>().ShowBigWinContent(spinManager.slotdata.totalWin, 0L);
        }

        public override int TotalLines()
        {
            return 25;
        }

        public override int Rows()
        {
            return 3;
        }

        public float AllWinSfx()
        {
            float clipLength = 0;
            // During mode 1 or auto spin (a count above 0 or -1), a random normal line clip plays
            // whatever the win size.
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                var sfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = sfx;
                audioManager.asWinLine.Play();
                return sfx.length;
            }

            // Tiers by bet: a win below the bet uses lineSfx, a win from 1 up to 4 times the bet
            // uses lineWin2Sfx, and anything else uses lineWin3Sfx. With a bet of 100, wins of 50,
            // 250 and 400 pick tiers one, two and three.
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                var sfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = sfx;
                clipLength = sfx.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet
                && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return clipLength;
        }

        public float FiveOfAKindSfx()
        {
            // Returns 0 for anything but five of a kind, so callers can add the result to other
            // durations.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0;
        }

        public float GeneralWinSfx()
        {
            float clipLength = 0;
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // In big win only the big win clip's length is returned; this method does not play
                // that clip.
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    var sfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = sfx;
                    audioManager.asWinLine.Play();
                    return sfx.length;
                }
            }

            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                var sfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = sfx;
                clipLength = sfx.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet
                && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                clipLength = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return clipLength;
        }

        public void StopSfx() { }

        public void ChangeLanguage(LanguageData data)
        {
            // The toast takes three localized texts: normal, free and spinning.
            toast.UpdateLocaleData(data.room2100NormToast, data.room2100FreeToast, data.room2100SpinningToast);
        }

        #region Custom Reel Climax

        public GameObject[] customReelClimax => reelClimaxFrame;

        /// <summary>
        /// Hides the frame before reelIndex and shows the one at reelIndex, so reelIndex must be at
        /// least 1 and below the array length; for example, 3 hides frame 2 and shows frame 3. The
        /// null check only covers an unassigned array.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int reelIndexCache = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[reelIndexCache - 1].SetActive(false);
                reelClimaxFrame[reelIndexCache].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every frame, so the next climax sequence starts with none showing.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads the clip from audioManager's reelClimaxSequences by index.
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion
    }
}
