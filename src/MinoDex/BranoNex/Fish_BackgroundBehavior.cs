/*
 * Switches the map background and its music using a 1-based map number. The first call through
 * either entry point switches straight away. Later CheckBackground calls show a change-map
 * animation with the new map's image and switch seven seconds later. Later InitBackground calls
 * switch at once, with no animation. The changeMap coroutine ends by calling
 * PoolView.PlayerShootStatus(false).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public GameObject[] bonusBg;
        public GameObject changeMapAnim;
        public GameObject animMap;
        public GameObject changeMapMessage;
        public GameObject firstLoading;
        /// <summary>
        /// Shared by both entry points; false until the first map has been set.
        /// </summary>
        public bool isFirst;
        public float bgTransitionTime = 0.1f;
        public PoolView pv;
        public void CheckBackground(int i, float time)
        {
            Debug.Log("123");
            firstLoading.SetActive(false);

            if (i < 0)
            {
                return;
            }
            // Numbers above 100 are reduced by 100, so 103 and 3 both select bg[2].
            if (i > 100)
            {
                i -= 100;
            }
            if (!isFirst)
            {
                StartCoroutine(changeMap(i, 0));
                isFirst = true;
            }
            else
            {
                // The new map's sprite appears in the animation at once; the real background swaps
                // after the 7 s wait.
                StartCoroutine(changeMap(i, 7f));

                animMap.GetComponent<Image>().sprite = bg[i - 1].GetComponent<Image>().sprite;
                changeMapAnim.SetActive(true);
                FishMusicController musicController = FindObjectOfType<FishMusicController>();
                if (musicController != null)
                {
                    StartCoroutine(musicController.PlaySwitchMusic());
                }
            }

        }
        /// <summary>
        /// Deactivates every background, then activates bg[i - 1] and selects music track i - 1, so
        /// i must be between 1 and bg.Length.
        /// </summary>
        public IEnumerator changeMap(int i, float time)
        {
            yield return new WaitForSeconds(time);
            foreach (var e in bg)
            {
                e.SetActive(false);
            }
            bg[i - 1].SetActive(true);
            FishMusicController musicController = FindObjectOfType<FishMusicController>();
            if (musicController != null)
            {
                musicController.SetBgm(i - 1);
            }
            changeMapAnim.SetActive(false);

            pv.PlayerShootStatus(false);
        }
        public void CheckBackground(int i)
        {
            CheckBackground(i, 300);
        }

        public void ChangeBackground()
        {
        }


        public void InitBackground(int i, float time)
        {
            firstLoading.SetActive(false);

            if (i < 0)
            {
                return;
            }
            if (i > 100)
            {
                i -= 100;
            }
            if (!isFirst)
            {
                StartCoroutine(changeMap(i, 0));
                isFirst = true;
            }
            else
            {
                foreach (var e in bg)
                {
                    e.SetActive(false);
                }
                // Unlike changeMap, this path leaves the music, the change-map animation and
                // player shooting untouched.
                bg[i - 1].SetActive(true);
                animMap.GetComponent<Image>().sprite = bg[i - 1].GetComponent<Image>().sprite;
            }
        }
    }

}
