/*
 * Room controller for this slot game. While enabled, it listens to the spin manager's jackpot
 * event and the icon manager's set-icon event, and it removes both handlers on disable. A jackpot
 * event with a real type and a positive amount hides the play controls and hands the amount and
 * the finish callback to the jackpot game. The controller also supplies a fixed layout of 30 lines
 * and 3 rows, and chooses win clips by comparing the win with the bet. Those methods return clip
 * lengths so callers can time the presentation. It also localises the toast and lights per-reel
 * climax frames.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3200FiestaOfFlower : SlotMachineP033, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManagerV2 jackpotGame;
        public bool inJackpotMode;

        [SerializeField]
        private SlotGameToast toast;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        void OnEnable()
        {
            // Paired with the removals in OnDisable, so each handler is attached once per enable
            // cycle.
            Room3200SpinManager.OnTriggerJackpotEventRoom3200 += InitializeJackpot;

            SlotIconManager.OnSetIcon += OnMysterySetIcon;

        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room3200SpinManager.OnTriggerJackpotEventRoom3200 -= InitializeJackpot;
            SlotIconManager.OnSetIcon -= OnMysterySetIcon;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action OnFinishedAction = null)
        {
            // A type of -1 or a non-positive amount means no jackpot: the callback runs at once
            // and the spin flow continues without the jackpot game.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                OnFinishedAction();
                return;
            }

            // Sets jackpot mode before the jackpot game takes over; the finish callback is handed
            // on for that game to invoke.
            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, OnFinishedAction);
        }
        public void OnMysterySetIcon(tk2dSpriteAnimator spriteAnimator,int value)
        {
            // Matching is by decimal prefix, so 800, 8001 or 80012 all show sprite "800", while
            // values starting with 801 show a random regular symbol sprite on each call.
            spriteAnimator.StopAndResetFrame();
            if (value.ToString().StartsWith("800"))
            {
                spriteAnimator.Play("800");
            }
            else if (value.ToString().StartsWith("801"))
            {
                //RANDOMIZER SPRITE NAME
                int[] randomName = { 101, 102, 103, 104, 105, 106, 201, 202, 203, 204 };
                // The integer overload of Range excludes its upper bound, so the index stays
                // within the ten entries.
                int randomIndexer = UnityEngine.Random.Range(0, randomName.Length);
                spriteAnimator.Play(randomName[randomIndexer].ToString());
            }
            else
            {
                spriteAnimator.Play(value.ToString());
            }
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            LanguageManager.Register(this);
        }


        public override void ShowBigWin()
        {
            // Looks up the ICustomBigWin component on bigWinContent on each call and passes it the
            // spin's total win.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override int TotalLines()
        {
            return 30;
        }

        public override int Rows()
        {
            return 3;
        }

        public float AllWinSfx()
        {
            float audioDuration = 0;
            // In mode 1 or during any auto spin, including AutoSpinCount -1, a random basic line
            // clip plays at once and its length is returned.
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }
            else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                // Otherwise the clip tier follows win against bet: below the bet uses lineSfx,
                // from the bet up to below four times the bet uses lineWin2Sfx, and four times or
                // more uses lineWin3Sfx. For example, bet 100 with win 250 picks lineWin2Sfx.
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioDuration = clip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 4))
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                audioDuration = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                audioDuration = audioManager.asWinLine.clip.length;
            }
            // One Play call serves all three tiers, and the returned length lets callers wait for
            // the clip to finish.
            audioManager.asWinLine.Play();
            return audioDuration;
        }

        public float FiveOfAKindSfx()
        {
            // Only exactly five of a kind plays the clip; otherwise 0 means no extra wait.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0;
        }

        public float GeneralWinSfx()
        {
            float audioDuration = 0;
            if (spinManager.currentMode == 1 || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // During a big win no line clip starts, and the big-win clip length is returned so
                // the timing matches it.
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }
            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                // Uses the same bet-based tiers as AllWinSfx.
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioDuration = clip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 4))
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                audioDuration = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                audioDuration = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return audioDuration;
        }

        public void StopSfx()
        {
        }

       

        public void ChangeLanguage(LanguageData data)
        {
            // Passes the three room 3200 toast strings from the language data to the toast.
            toast.UpdateLocaleData(data.room3200NormToast, data.room3200FreeToast, data.room3200SpinningToast);
        }

        #region climax custom impl

        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }

        public void PlayCustomReelClimax(int reelIndex)
        {
            // Turns off the previous reel's frame and lights the given one, so reelIndex must be
            // at least 1. For example, 3 hides frame 2 and shows frame 3.
            int prevReelIndex = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[prevReelIndex - 1].SetActive(false);
                reelClimaxFrame[prevReelIndex].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every frame so the next climax starts with none lit.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // The clip comes from the audio manager's reelClimaxSequences; the index must be
            // within that array.
            return audioManager.clip.reelClimaxSequences[index];
        }

        #endregion
    }
}
