/*
 * Switches the scene background and its tied effects. CheckBackground takes a one-based background
 * number, shows only that entry of bg, and fades out the water and logo layers the first time
 * after ChangeBackground has set water back to true. It also sets the taco map, pauses the
 * aquarium or crocodile animations until the delay passes, plays a title after the delay, and
 * selects music. Every delayed effect is a LeanTween call on this object, so the cancel at the
 * start of each switch drops the pending effects of the one before.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public GameObject waterBg;
        public GameObject logoBg;
        public GameObject tacoBg;
        public GameObject dimBg;
        public GameObject dimBg2;
        public GameObject crocodileBg;
        public GameObject[] bonusBg;

        public GameObject[] titleObj;

        public float bgTransitionTime = 0.1f;
        /// <summary>
        /// True while the water and logo layers are visible. Each full fade-out or fade-in flips
        /// it.
        /// </summary>
        private bool water = true;
        public void CheckBackground(int i, float time)
        {
            if (i < 0)
            {
                return;
            }
            else if (i > 100)
            {
                i -= 100;
            }
            LeanTween.cancel(gameObject);
            foreach (GameObject b in bg)
            {
                b.SetActive(false);
            }

            // bg, titleObj and the music index are all zero-based, hence i - 1.
            bg[i - 1].SetActive(true);
            if (water)
            {
                water = false;
                LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((float t) =>
                {
                    waterBg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                    logoBg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                });

            }
            //change taco state

            if (i == 3)
            {
                tacoBg.GetComponent<TacoMapController>().ShowMap();
            }
            else
            {
                tacoBg.GetComponent<TacoMapController>().HideMap();
            }

            //aqurium
            if (i == 4)
            {
                if (bg[i - 1].GetComponent<Animator>() != null)
                {
                    // The aquarium animation is frozen until the delay ends. Speed 1 then resumes
                    // it.
                    bg[i - 1].GetComponent<Animator>().speed = 0;
                }
                LeanTween.delayedCall(gameObject, time, () =>
                {
                    if (bg[i - 1].GetComponent<Animator>() != null)
                    {
                        bg[i - 1].GetComponent<Animator>().speed = 1;
                    }
                });
            }

            //crocodile
            if (crocodileBg != null)
            {
                crocodileBg.SetActive(false);
                if (i == 5)
                {
                    crocodileBg.SetActive(true);
                    crocodileBg.GetComponent<Animator>().Play("stop");
                    LeanTween.delayedCall(gameObject, time, () =>
                    {
                        crocodileBg.GetComponent<Animator>().Play("start");
                    });
                }
            }
           
            if (i == 1 || i == 3 || i == 4 || i == 5)
            {
                // Titles exist only for backgrounds 1, 3, 4 and 5, and they are played only when a
                // positive delay is given.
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
            if (fmc != null)
            {
                fmc.SetBgm(i - 1);
            }
        }

      


        public void showTitle(int i)
        {
            titleObj[i - 1].GetComponent<Animator>().Play("start");
        }
        public void CheckBackground(int i)
        {
            // Uses a 300-second delay for the title, the aquarium resume and the crocodile start.
            CheckBackground(i, 300);
        }


        /// <summary>
        /// Restores the water and logo layers with a 0.5 s fade-in and re-arms the fade-out for the
        /// next CheckBackground call.
        /// </summary>
        public void ChangeBackground()
        {
            water = true;
            LeanTween.value(gameObject, 0f, 1f, 0.5f).setOnUpdate((float t) =>
            {
                waterBg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
                logoBg.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t);
            });

            if (dimBg2 != null)
            {
                dimBg2.SetActive(false);
            }
        }
    }
}
