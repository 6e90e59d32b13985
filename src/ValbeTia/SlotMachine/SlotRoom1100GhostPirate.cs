/*
 * Slot room on SlotMachineMacho with a flip-three jackpot game, expandable wild icons, a reel
 * climax frame, an intro sound and an occasional extra win sound. It hooks the static icon-set and
 * jackpot events while enabled and removes them on disable. A jackpot event hides the play panel
 * and starts the jackpot game one second later, passing on the finish callback. WinLineSfx picks a
 * win sound by priority. For tiered wins under ten times the bet, it may queue a special clip to
 * play after that sound, and further special clips are then held off for 180 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1100GhostPirate : SlotMachineMacho, ICustomEffect, ICustomAudio
    {
        /// <summary>
        /// Jackpot game that InitializeJackpot activates and hands the jackpot to, once the type
        /// and amount pass its check.
        /// </summary>
        public Room1100FlipThreeJackpotGame jackpotGame;
        /// <summary>
        /// Its wildSymbol decides which icons OnExpandableWildSetIcon redraws.
        /// </summary>
        public ExpandableWild expandableWildObject;

        /// <summary>
        /// Played when the room becomes ready, just before the base ReadyToPlay runs.
        /// </summary>
        public AudioClip gameIntroSfx;

        public GameObject bigWinContent;

        public AudioClip[] lineSfx;
        /// <summary>
        /// Pool of clips that PlaySpecialSfx draws from after an ordinary win sound finishes.
        /// </summary>
        public AudioClip[] specialLineSfxs;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;

        /// <summary>
        /// One frame per reel, indexed by reel; PlayCustomReelClimax touches index reelIndex and
        /// reelIndex - 1.
        /// </summary>
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            // Subscribing here and removing in OnDisable keeps the static events from reaching
            // this room while it is inactive, and prevents a duplicate handler after re-enabling.
            SlotIconManager.OnSetIcon += OnExpandableWildSetIcon;
            MachoSpinManager.OnTriggerJackpotEventRoom1100 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SlotIconManager.OnSetIcon -= OnExpandableWildSetIcon;
            MachoSpinManager.OnTriggerJackpotEventRoom1100 -= InitializeJackpot;
        }

        protected override void ReadyToPlay()
        {
            // The intro starts before base.ReadyToPlay, so it begins as the room becomes ready to
            // play.
            audioManager.PlaySfx(gameIntroSfx,null,false);
            base.ReadyToPlay();
        }

        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // A type of -1 or a win of zero or less means there is no jackpot, so the callback
            // runs at once and play continues.
            if (jackpotType == -1 || jackpotWinAmount <= 0)
            {
                onFinishedAction();
            }
            else
            {

                float delayCall = 1;
                // Hides the play panel, then waits delayCall (1 second) in a call tied to this
                // GameObject before activating the jackpot game with onFinishedAction.
                SM_PlayControllerManager.Instance.ShowPanel(false);

                
                LeanTween.delayedCall(this.gameObject, delayCall, () =>
                {
                    
                    jackpotGame.gameObject.SetActive(true);
                    jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
                });

                
            }

        }

        public override int TotalLines()
        {
            // This room has a fixed 25 lines, overriding the base count.
            return 25;
        }

        public override void ShowBigWin()
        {
            // Hands the spin's total win to this room's own big-win display.
            bigWinContent.GetComponent<CustomBigWinRoom1100>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }


        /// <summary>
        /// True while a special clip may be queued. It is cleared when one is queued and set again
        /// 180 seconds after that clip starts.
        /// </summary>
        bool isTimeToPlay = true;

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

            if (spinManager.currentMode == GameMode.QuickPlay || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // Quick play and auto spin (a positive count, or -1) skip the tiers.
                // Random.Range(0, 3) returns 0, 1 or 2, so lineSfx needs at least three clips.
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, 3)];
                audioManager.asWinLine.clip = clip;
                length = clip.length;
                audioManager.asWinLine.Play();
                return;
            }


            if (spinManager.inBigWin)
            {
                UnityEngine.Debug.Log("<color=red>Big Win status : </color>" + spinManager.inBigWin);
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                length = audioManager.clip.bigWinSfx.length;
                return;

            }


            // Other wins are tiered against the bet. With totalBet 20, a win of 10 picks a random
            // lineSfx clip, 50 picks lineWin2Sfx[0], and 80 or more picks lineWin3Sfx[0].
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, 3)];
                audioManager.asWinLine.clip = clip;
                length = clip.length;
            }


            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 4))
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[0];
                length = audioManager.clip.lineWin2Sfx[0].length;
            }


            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[0];
                length = audioManager.clip.lineWin3Sfx[0].length;
            }


            // Each tier only assigns the clip, so playback starts once, here.
            audioManager.asWinLine.Play();

            // Only the tiered path reaches this check. With bet 20, wins under 200 can queue the
            // special clip; clearing isTimeToPlay before starting the coroutine keeps later wins
            // from queuing another.
            if (isTimeToPlay &&  spinManager.slotdata.totalWin < ((spinManager.slotdata.totalBet * 10) ))
            {
                isTimeToPlay = false;
                StartCoroutine(PlaySpecialSfx(length));
            }
        }

        IEnumerator SpecialSfxTimeCountDown()
        {
            // Cooldown: no new special clip can be queued until 180 seconds after the last one
            // starts.
            yield return new WaitForSeconds(180f);
            isTimeToPlay = true;
        }

        IEnumerator PlaySpecialSfx(float waitTime)
        {
            // Waits for the line clip's length, so the special clip follows it on the same source;
            // the cooldown starts only once the special clip plays.
            yield return new WaitForSeconds(waitTime);
            audioManager.PlaySfx(specialLineSfxs[UnityEngine.Random.Range(0, specialLineSfxs.Length)], audioManager.asWinLine, false);
            StartCoroutine(SpecialSfxTimeCountDown());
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
                // Turns off the previous reel's frame and turns on this one: reelIndex 4 hides
                // frame 3 and shows frame 4.
                reelClimaxFrame[reelNumber - 1].SetActive(false);
                reelClimaxFrame[reelNumber].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Turns off every frame, which clears the climax highlight.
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

        public void OnExpandableWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            // Stopping and resetting first keeps the old animation from running on under the new
            // clip.
            spriteAnimator.StopAndResetFrame();
            if (value.ToString().Equals(expandableWildObject.wildSymbol.ToString()))

            {

                string parText = spriteAnimator.gameObject.transform.parent.name;
                // Reads the two characters at positions 4 and 5 of the parent's name as the icon
                // number, so "12" there gives 12. A name shorter than six characters makes
                // Substring throw, and non-digits make int.Parse throw.
                parText = parText.Substring(4, 2);
                int numberIcon = int.Parse(parText);

                var topReel = 1;
                int[] randomIcon = new int[] { 101, 102, 103, 104, 201, 202, 203, 204 };
                int randomIndex = UnityEngine.Random.Range(0, randomIcon.Length);
                // With topReel 1, this matches numbers above Cols() and up to 2*Cols(). If Cols()
                // returns 5, icons 6 to 10 play the fixed clip and other wild icons play one of
                // the eight names at random.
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
                // Non-wild values play the clip named by their decimal text.
                spriteAnimator.Play(value.ToString());
            }
        }
    }
}
