/*
 * Switches the stage scenery. One of the numbered backgrounds in bg, with ids starting at 1, or a
 * plain water background is shown. CheckBackground shows one stage, hides the water, schedules
 * that stage's title animation and sound, and selects the matching music. ChangeBackground returns
 * to water. DimBackground and ResetDim drive the first background's animator.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public GameObject waterBg;
        public GameObject logoBg;
        public GameObject dimBg2;
        private int backgroundId;
        public GameObject[] titleObj;

        public bool isBackgroundDim;
        public float bgTransitionTime = 0.1f;

        /// <summary>
        /// Tracks whether the water background is showing, so it is hidden only once per stage
        /// switch.
        /// </summary>
        private bool water = true;
        private void Start()
        {
            waterBg.SetActive(true);
        }

        public void CheckBackground(int i, float time)
        {
            // Negative ids are ignored. Id i selects bg[i-1], titleObj[i-1], bossTitleSfx[i-1] and
            // music track i-1; for example, i = 2 uses bg[1].
            if (i < 0) return;
            ResetDim();

            // Cancels a title call still pending from an earlier switch, so only the latest
            // stage's title plays.
            LeanTween.cancel(gameObject);
            foreach (var item in bg)
            {
                item.SetActive(false);
            }
            bg[i-1].SetActive(true);
            if (i == 1)
            {
                bg[i-1].GetComponent<Animator>().Play("reset");
            }

            if (water)
            {
                water = false;
                waterBg.SetActive(false);
            }
            // A local copy of i is captured for the delayed callback.
            int index = i;
            if (time > 0)
            {
                LeanTween.delayedCall(gameObject, time, () =>
                {
                    showTitle(index);
                });
            }

            var music = FindObjectOfType<FishMusicController>();
            if (music != null)
                music.SetBgm(i-1);
        }

        public void showTitle(int i)
        {
            titleObj[i - 1].GetComponent<Animator>().Play("start");
            var sfx = FindObjectOfType<FishSfxController>();
            StartCoroutine(sfx.PlaySfx(sfx.bossTitleSfx[i - 1]));
        }

        public void CheckBackground(int i)
        {
            // Uses a title delay of 300 seconds.
            CheckBackground(i, 300);
        }

        public void ChangeBackground()
        {

            var sfx = FindObjectOfType<FishSfxController>();
            sfx.ChangeScene();
           
            water = true;
            waterBg.SetActive(true);
            if(dimBg2 != null)
                dimBg2.SetActive(false);
        }

        public void DimBackground()
        {
            // Repeated dim requests are ignored until ResetDim clears the flag.
            if (isBackgroundDim)
                return;

            isBackgroundDim = true;
            bg[0].GetComponent<Animator>().Play("dim");
        }

        public void ResetDim()
        {
            isBackgroundDim = false;
            bg[0].GetComponent<Animator>().Play("reset");
        }
    }
}
