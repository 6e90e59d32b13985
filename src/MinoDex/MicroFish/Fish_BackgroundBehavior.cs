/*
 * Switches the arena background for each map. When the map changes, CheckBackground shows the
 * map's title, changes the music and swaps the active background. ChangeBackground brings back the
 * water and logo layers that CheckBackground hides. Start picks the logo sprite by language code.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public float bgTransitionTime = 0.1f;
        public GameObject defaultBg;
        public GameObject[] bg;
        public GameObject waterBg;
        public GameObject logoBg;

        public GameObject dimBg;
        public GameObject dimBg2;

        public GameObject[] titleObj;

        bool water = true;
        int currentMapIndex;

        public GameImpl impl;
        public Sprite[] logoSprite;
        public void Start()
        {
            logoBg.GetComponent<Image>().sprite = logoSprite[impl.languageCode];
        }
        public void CheckBackground(int i, float time)
        {
            if (i < 0)
            {
                return;
            }

            // Values above 100 map onto the same maps: 102 is handled as map 2.
            if (i > 100)
            {
                i -= 100;
            }


            if (currentMapIndex != i)
            {
                // A title shows only on a real change of map: map 1 uses title 2 and map 2 uses
                // title 3, and other maps get no title.
                if (i == 1)
                {
                    showTitle(2);
                }
                else if (i == 2)
                {
                    showTitle(3);
                }

            }

            if (i != currentMapIndex)
            {
                var musicC = FindObjectOfType<FishMusicController>();
                if (musicC != null)
                {
                    musicC.SetBgm(i - 1);
                }
            }

            if (currentMapIndex != 0)
            {
                // Map indexes are 1-based into bg, and 0 means no map has been shown yet, so map i
                // must lie between 1 and bg.Length.
                bg[currentMapIndex - 1].SetActive(false);
            }
            currentMapIndex = i;
            bg[currentMapIndex - 1].SetActive(true);

            // The callback reads currentMapIndex when it fires, so if the map changes again within
            // 4 seconds, the later map's sprite is copied.
            LeanTween.delayedCall(gameObject, 4f, () =>
            {
                defaultBg.GetComponent<Image>().sprite = bg[currentMapIndex - 1].GetComponent<Image>().sprite;

            });

            if (water)
            {
                water = false;
            }
            waterBg.SetActive(false);
            logoBg.SetActive(false);
        }

        public void showTitle(int i)
        {
            // i is 1-based into titleObj, and every title is closed 2.1 seconds later.
            titleObj[i - 1].SetActive(true);

            var sfxC = FindObjectOfType<FishSfxController>();
            if (sfxC != null)
            {
                sfxC.PlayTitle(i - 1);
            }


            LeanTween.delayedCall(titleObj[i - 1], 2.1f, () =>
            {
                CloseAllTitle();
            });
        }

        public void CloseAllTitle()
        {
            for (int i = 0; i < titleObj.Length; i++)
            {
                titleObj[i].SetActive(false);
            }
        }

        public void CheckBackground(int i)
        {
            CheckBackground(i, 300f);
        }

        public void ChangeBackground()
        {
            water = true;
            waterBg.SetActive(true);
            logoBg.SetActive(true);
            if (dimBg2 != null)
            {
                dimBg2.SetActive(false);
            }
        }
    }
}
