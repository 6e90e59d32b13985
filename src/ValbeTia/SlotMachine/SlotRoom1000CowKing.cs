/*
 * Slot room on SlotMachineLemon with a jackpot mini-game, expandable and sticky wild icons, and a
 * climax frame that moves from reel to reel. OnEnable hooks the static icon-set and jackpot events
 * and OnDisable removes them, so the room reacts to them only while it is active. A jackpot event
 * hides the play panel and, one second later, starts the jackpot game and passes it the finish
 * callback. WinLineSfx picks a win sound by priority and returns that clip's length. The climax
 * methods show one frame per reel and hide all of them on reset.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1000CowKing : SlotMachineLemon, ICustomAudio, ICustomEffect
    {
        /// <summary>
        /// Mini-game that InitializeJackpot activates and hands the jackpot to, once the type and
        /// amount pass its check.
        /// </summary>
        public Room1000JackpotGame jackpotGame;
        /// <summary>
        /// Its wildSymbol decides which icons OnExpandableWildSetIcon redraws.
        /// </summary>
        public ExpandableWild expandableWildObject;
        public StickyWild stickyWildObject;

        /// <summary>
        /// Holds the CustomBigWinRoom1000 component that ShowBigWin looks up on each call.
        /// </summary>
        public GameObject bigWinContent;

        /// <summary>
        /// One frame per reel, indexed by reel; PlayCustomReelClimax touches index reelIndex and
        /// reelIndex - 1.
        /// </summary>
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            // Subscribing here and removing in OnDisable stops the static events from reaching
            // this room while it is inactive, and stops a second handler being added on re-enable.
            SlotIconManager.OnSetIcon += OnExpandableWildSetIcon;
            LemonSpinManager.OnTriggerJackpotEventRoom1000 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SlotIconManager.OnSetIcon -= OnExpandableWildSetIcon;
            LemonSpinManager.OnTriggerJackpotEventRoom1000 -= InitializeJackpot;

        }

        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // A type of -1 or a win of zero or less means there is no jackpot, so play resumes at
            // once through the callback.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
            }
            else
            {

                float delayCall = 1;
                // Hides the play panel first, then waits delayCall (1 second) in a call tied to
                // this GameObject before activating the jackpot game, which receives
                // onFinishedAction to resume play later.
                SM_PlayControllerManager.Instance.ShowPanel(false);


                LeanTween.delayedCall(this.gameObject, delayCall, () =>
                {

                    jackpotGame.gameObject.SetActive(true);
                    jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
                });


            }

        }

        public override void ShowBigWin()
        {
            // Hands the spin's total win to this room's own big-win display.
            bigWinContent.GetComponent<CustomBigWinRoom1000>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }


        /// <summary>
        /// control win line audio
        /// </summary>
        public void WinLineSfx(out float length)
        {
            // Five of a kind takes priority over every other case and plays its own clip on its
            // own source.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);

                length = audioManager.clip.fiveOfAKind.length;
                
                return;
            }

            // Quick play and auto spin (a positive count, or -1) skip the win-size tiers. They
            // play a random basic clip; Random.Range with int bounds excludes the upper bound, so
            // any index of lineSfx can be picked.
            if (spinManager.currentMode == GameMode.QuickPlay || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {

                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                length = clip.length;
                audioManager.asWinLine.Play();
                return;
            }


            // During a big win, the big-win clip replaces the line sounds.
            if (spinManager.inBigWin)
            {
                audioManager.PlaySfx(audioManager.clip.bigWinSfx, audioManager.asBigWin, false);
                length = audioManager.clip.bigWinSfx.length;
                return;

            }


            // Other wins are tiered against the bet. With totalBet 100, a win of 50 picks from
            // lineSfx, a win of 250 picks from lineWin2Sfx, and a win of 400 or more falls through
            // to lineWin3Sfx.
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {

                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                length = clip.length;
            }



            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 4))
            {

                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                length = audioManager.asWinLine.clip.length;
               
            }


            else
            {

                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                length = audioManager.asWinLine.clip.length;
            }


            // Each tier only assigns the clip, so playback starts once, here.
            audioManager.asWinLine.Play();
        }





        /// <summary>
        /// Exposes the same array as reelClimaxFrame.
        /// </summary>
        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }

        public void PlayCustomReelClimax(int reelIndex)
        {
            int reelNumber = reelIndex;

            if (reelClimaxFrame != null)
            {
                // Turns off the previous reel's frame and turns on this one, so the highlight
                // moves as reelIndex advances: 3 hides frame 2 and shows frame 3.
                reelClimaxFrame[reelNumber - 1].SetActive(false);
                reelClimaxFrame[reelNumber].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Turns off every frame, which ends any climax highlight.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Index 0 is used when no index is given.
            return audioManager.clip.reelClimaxSequences[index];
        }

        public void OnStickyWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {

            // Stopping and resetting first keeps the previous animation from carrying on under the
            // new clip.
            spriteAnimator.StopAndResetFrame();

            // The value's decimal text is compared with "61"; on a match, the icon plays one of
            // the eight clip names below, chosen at random.
            if (value.ToString().Equals((61).ToString()))
            {
                int[] randomIcon = new int[] { 101, 102, 103, 104, 201, 202, 203, 204 };
                int randomIndex = UnityEngine.Random.Range(0, randomIcon.Length);

                spriteAnimator.Play(randomIcon[randomIndex].ToString());
                return;
            }
            else
            {
                
                // Any other value plays the clip named by its decimal text.
                spriteAnimator.Play(value.ToString());
            }
        }

        public void OnExpandableWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            spriteAnimator.StopAndResetFrame();
            // Only icons showing the expandable wild symbol are redrawn; all others play their own
            // value as the clip name.
            if (value.ToString().Equals(expandableWildObject.wildSymbol.ToString()))

            {

                string parText = spriteAnimator.gameObject.transform.parent.name;
                // Reads the two characters at positions 4 and 5 of the parent's name as the icon
                // number, so "07" there gives 7. Substring throws on a name shorter than six
                // characters, and int.Parse throws on non-digits.
                parText = parText.Substring(4, 2);
                int numberIcon = int.Parse(parText);



                var topReel = 1;
                int[] randomIcon = new int[] { 101, 102, 103, 104, 201, 202, 203, 204 };
                int randomIndex = UnityEngine.Random.Range(0, randomIcon.Length);
                // With topReel 1, this matches numbers in the range (Cols(), 2*Cols()]. If Cols()
                // returns 5, icons 6 through 10 play the fixed clip and every other wild icon
                // plays a random one of the eight.
                if (topReel * Cols() < numberIcon && numberIcon <= (topReel + 1) * Cols())
                {
                    spriteAnimator.Play("801301");
                }
                else
                {
                    spriteAnimator.Play(randomIcon[randomIndex].ToString());
                }
            }
            else
            {
            
                spriteAnimator.Play(value.ToString());
            }
        }
    }
}
