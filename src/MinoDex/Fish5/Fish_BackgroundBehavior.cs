/*
 * Switches the visible game background, stage title and music for a stage number, hiding the
 * first-load screen on the first call. ChangeBackground plays a switch-in animation and sets a
 * flag; the next CheckBackground sees the flag and plays the matching exit animation.
 */
using UnityEngine;

namespace MinoDex.Fish5
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public float bgTransitionTime = 0.1f;
        public GameObject[] titleObj;
        public GameObject switchBackground;
        /// <summary>
        /// Set by ChangeBackground and cleared by CheckBackground, so the exit animation plays once
        /// for each entry.
        /// </summary>
        bool switchBg;
        public GameObject firstLoading;
        public FishSfxController sfx;

        public void Awake()
        {
            firstLoading.SetActive(true);
        }

        /// <summary>
        /// i is a 1-based stage number; values above 100 have 100 taken off, so 103 selects the
        /// same background as 3. Negative values only hide the loading screen.
        /// </summary>
        public void CheckBackground(int i, float time)
        {
            firstLoading.SetActive(false);
            if (i < 0)
            {
                return;
            }
            

            if ( i > 100)
            {
                i -= 100;
            }
            
            // Cancels pending title calls from an earlier switch; title hide timers are bound to
            // the title objects, so they still run.
            LeanTween.cancel(gameObject);
            foreach (GameObject t in bg)
            {
                t.SetActive(false);
            }
            bg[i - 1].SetActive(true);

            if (switchBg)
            {
                switchBg = false;
                switchBackground.GetComponent<Animator>().Play("ExitSwitchBackground");
            }

            // Only stages 1, 3, 4 and 5 show a title, and only when the delay is positive.
            if (i == 1|| i == 3 || i == 4 || i == 5)
            {
                // Copies i for the delayed call so it keeps the value seen at this point.
                int index = i;
                if (time > 0)
                {
                    LeanTween.delayedCall(gameObject, time, () =>
                    {
                        showTitle(index);
                    });
                }
            }
            FishMusicController fmc = FindObjectOfType<FishMusicController>();
            if(fmc != null)
            {
                fmc.SetBgm(i - 1);
            }
        }

        public void showTitle(int i)
        {
            // Shows the title for 6.5 s with its sound and a vibration; i is 1-based, like the
            // stage number.
            titleObj[i - 1].SetActive(true);
            sfx.PlayTitle(i - 1);
            Handheld.Vibrate();
            LeanTween.delayedCall(titleObj[i - 1], 6.5f, () =>
            {
                titleObj[i - 1].SetActive(false);
            });
        }

        /// <summary>
        /// Uses a 300-second title delay.
        /// </summary>
        public void CheckBackground(int i)
        {
            CheckBackground(i, 300.0f);
        }

        public void ChangeBackground()
        {
            switchBg = true;
            switchBackground.GetComponent<Animator>().Play("EntrySwitchBackground");
        }
    }
}
