/*
 * Switches the scene to one of a numbered set of background stages and triggers that stage's
 * extras: the taco map, animations held until a delay passes, the crocodile, background music and
 * title animations. CheckBackground takes a 1-based stage number, so stage i shows bg[i - 1] and
 * asks for music track i - 1. ChangeBackground fades the water and logo overlay back in and sets
 * the water flag, so the next CheckBackground fades them out again. All tweens and delayed calls
 * run on this GameObject, so each CheckBackground cancels whatever an earlier call left pending.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {

        public GameObject[] bg;
        public GameObject waterBg;
        public GameObject firstBg;
        public GameObject logoBg;
        public GameObject tacoBg;
        public GameObject dimBg;
        public GameObject dimBg2;
        public GameObject crocodileBg;
        public GameObject[] bonusBg;
        public GameObject[] titleObj;

        public float bgTransitionTime = 0.1f;

        /// <summary>
        /// True while the water overlay should be faded out by the next CheckBackground; starts
        /// true and is set again by ChangeBackground.
        /// </summary>
        bool water = true;

        public void CheckBackground(int i, float time)
        {

            // Negative stage numbers leave the scene untouched.
            if (i < 0)
                return;

            // Numbers above 100 fold onto the same stages, e.g. 103 is handled as stage 3.
            if (i > 100)
                i = i - 100;

            // Cancels pending tweens and delayed calls from an earlier stage, so a late animator
            // resume, crocodile start or title can't fire after switching; it also stops a water
            // fade still in progress.
            LeanTween.cancel(gameObject);

            foreach (var b in bg)
                b.SetActive(false);

            bg[i - 1].SetActive(true);

            firstBg.SetActive(false);

            if (water)
            {
                water = false;
                waterBg.SetActive(true);
                // Fades the water and logo alpha from 1 to 0 over half a second, and deactivates
                // the water only once the fade completes.
                LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((t) =>
                {
                    waterBg.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, t);
                    logoBg.GetComponent<Image>().color = new Color(1f, 1f, 1f, t);
                }).setOnComplete(() =>
                {
                    waterBg.SetActive(false);
                });
            }


            if (i == 3)
                tacoBg.GetComponent<TacoMapController>().ShowMap();
            else
                tacoBg.GetComponent<TacoMapController>().HideMap();

            // Stage 4's animator, if it has one, is frozen and resumes at normal speed after time
            // seconds.
            if (i == 4)
            {
                if (bg[i - 1].GetComponent<Animator>() != null)
                {
                    bg[i - 1].GetComponent<Animator>().speed = 0f;
                }

                LeanTween.delayedCall(gameObject, time, () => {
                    if (bg[i - 1].GetComponent<Animator>() != null)
                    {
                        bg[i - 1].GetComponent<Animator>().speed = 1f;
                    }
                });
            }

            // The crocodile is hidden for every stage except 5, where it holds the "stop" state
            // until time seconds pass and then plays "start".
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

            var musicController = FindObjectOfType<FishMusicController>();
            if (musicController != null)
                musicController.SetBgm(i - 1);

            // Stage 2 gets no title or boss music here. With time above zero the title and boss
            // music wait for the delay; otherwise boss music starts at once and no title animation
            // is played.
            if (i == 1 || i == 3 || i == 4 || i == 5 || i == 6)
            {
                var index = i;

                Debug.Log(time);
                if (time > 0)
                {
                    LeanTween.delayedCall(gameObject, time, () =>
                    {
                        showTitle(index);
                        var music = FindObjectOfType<FishMusicController>();
                        // Uses the music controller found before the delay, not the one looked up
                        // inside the callback.
                        if(musicController != null)
                            musicController.PlayBossBgm();
                    });
                }
                else
                {
                    if (i == 1 || i == 2 || i == 6)
                    {
                        bg[i - 1].GetComponent<Animator>().Play("play");
                    }
                    Debug.Log("Boss BGM");
                    if (musicController != null)
                        musicController.PlayBossBgm();
                }
            }
        }

        /// <summary>
        /// Plays the background's "play" animation for stages 1, 2 and 6, then the matching title's
        /// "start"; titleObj is indexed from zero like bg.
        /// </summary>
        public void showTitle(int i)
        {
            if (i == 1 || i == 2 || i == 6)
            {
                bg[i - 1].GetComponent<Animator>().Play("play");
            }
            titleObj[i - 1].GetComponent<Animator>().Play("start");
        }

        /// <summary>
        /// Uses a 300 second delay, so held animations and titles wait five minutes unless a later
        /// call cancels them.
        /// </summary>
        public void CheckBackground(int i)
        {
            CheckBackground(i, 300);
        }

        /// <summary>
        /// Fades water and logo from transparent to opaque over 0.5 seconds without cancelling
        /// other tweens, and re-arms the fade-out for the next CheckBackground.
        /// </summary>
        public void ChangeBackground()
        {
            water = true;
            waterBg.SetActive(true);
            LeanTween.value(gameObject, 0f, 1f, 0.5f).setOnUpdate((t) =>
            {
                waterBg.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, t);
                logoBg.GetComponent<Image>().color = new Color(1f, 1f, 1f, t);
            });

            if (dimBg2 != null)
                dimBg2.SetActive(false);

        }
    }
}
