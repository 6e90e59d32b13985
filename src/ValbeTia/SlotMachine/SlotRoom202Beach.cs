/*
 * Beach room built on SlotMachineDragon that pins a leaves decoration near the screen's top-right
 * corner, fades reel symbols out, drops new symbols in and picks win-line sounds. ClearingSymbols
 * tweens the alpha of each reel's "SlotSymbol" sprite from 1 to 0 over one second, runs the
 * caller's callback and then restores full alpha. DropInSymbol is called once per symbol. Two
 * fields persist between those calls: a counter that triggers the wave sound and animation on
 * every fifth call, and the delay that call sets. WinLineSfx picks one of three clips by winning
 * line count and plays it without ducking.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using System;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Standard Pattern - 202
    /// </summary>
    public class SlotRoom202Beach : SlotMachineDragon, ICustomAudio, ICustomDropDown
    {
        public GameObject doodadLeaves;
        [SerializeField]
        private AudioClip beachWaveSfx;
        /// <summary>
        /// Counts every DropInSymbol call and is never reset here, so the every-fifth-call wave
        /// timing carries over from one spin to the next.
        /// </summary>
        private int symbolsCounter;
        /// <summary>
        /// Stays 0 until the first wave plays, then holds 0.2 × the wave clip length for all later
        /// drops; for example, a 2.5 s clip gives a 0.5 s delay.
        /// </summary>
        private float delayTime;
        /// <summary>
        /// Bonus Spin Sfx
        /// </summary>
        public AudioClip bonusSpinSfx;

        /// <summary>
        /// nomal Line win sfx
        /// </summary>
        public AudioClip lineSfx;

        /// <summary>
        /// Line win sfx
        /// </summary>
        public AudioClip lineWin2Sfx;

        /// <summary>
        /// Line win sfx
        /// </summary>
        public AudioClip lineWin3Sfx;
        protected override void Awake()
        {
            base.Awake();
            //Anchor doodadLeaves
            float _rightexnd = 0;
            float _topStretch = 30;
            // A depth of 5 places the point 5 world units in front of the camera, at the screen's
            // right edge and 30 pixels below its top.
            Vector3 broken_area_leftcorner = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - _rightexnd, Screen.height - _topStretch, 5.0f));
            doodadLeaves.transform.position = broken_area_leftcorner;
        }

        public void ClearingSymbols(GameObject[] reelObject, Action onCompleteAction)
        {
            float fadeTime = 1f;
            // ReelsContent only owns the tween; the tweened value is applied as alpha to every
            // sprite in reelObject.
            GameObject reelContent = GameObject.Find("ReelsContent");
            LeanTween.value(reelContent, 1f, 0f, fadeTime).setOnUpdate((float val) =>
            {
                foreach (GameObject obj in reelObject)
                {
                    // Each reel object needs a child named "SlotSymbol" with a tk2dSprite; only
                    // the alpha channel changes, and the RGB values are kept.
                    tk2dSprite slots = obj.transform.Find("SlotSymbol").GetComponent<tk2dSprite>();
                    slots.color = new Color(slots.color.r, slots.color.g, slots.color.b, val);
                }
            }).setOnComplete(() =>
            {
                // The callback runs before the alphas are set back to 1 in the same call, so
                // anything it reads still sees alpha 0.
                onCompleteAction.Invoke();
                foreach (GameObject obj in reelObject)
                {
                    tk2dSprite slots = obj.transform.Find("SlotSymbol").GetComponent<tk2dSprite>();
                    slots.color = new Color(slots.color.r, slots.color.g, slots.color.b, 1);
                }
            });
        }

        public float DropInSymbol(GameObject targetSymbol, int symbolIndex, bool isLastOne, float targetPointY)
        {
            symbolsCounter++;
            float numVal = 0;
            // Fires on calls 5, 10, 15 and so on of the shared counter, not per spin.
            if (symbolsCounter % 5 == 0)
            {
                beachWaveSfx.PlaySfx();
                GameObject.Find("Wave2").GetComponent<tk2dSpriteAnimator>().Play("wave2-Animate");
                numVal = beachWaveSfx.length;
                delayTime = numVal * 0.2f;
            }

            // Every symbol uses the same travel time; only the easing differs for the last one.
            float toTime = spinManager.SpinAnimationTime();

            if (isLastOne)
            {
                //Drop-In With Bouncing Effect
                LeanTween.moveLocalY(targetSymbol, targetPointY, toTime).setDelay(delayTime).setEase(LeanTweenType.easeOutBack);
            }
            else
            {
                //normal Drop-In Effect
                LeanTween.moveLocalY(targetSymbol, targetPointY, toTime).setDelay(delayTime);
            }
            // Returns the wave length only when a wave played on this call, halved for quick spin
            // (a 2 s clip returns 1 s); all other calls return 0.
            return numVal * (spinManager.IsQuickSpin ? 0.5f : 1.0f);
        }

        /// <summary>
        /// Sfx will playing when win lines
        /// </summary>
        /// <param name="audioClipLength">will be use for Progressive</param>
        public void WinLineSfx(out float audioClipLength)
        {
            // One line plays lineSfx, 2 to 4 lines play lineWin2Sfx, and 0 or 5 or more lines fall
            // through to lineWin3Sfx.
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, duckingProcessType: SoundDuckingSetting.DoNotDuck);
            }
            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, duckingProcessType: SoundDuckingSetting.DoNotDuck);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, duckingProcessType: SoundDuckingSetting.DoNotDuck);
            }
        }
        public override float PlayBonusSpinSfx()
        {
            bonusSpinSfx.PlaySfx();
            return bonusSpinSfx.length;
        }
    }

}
