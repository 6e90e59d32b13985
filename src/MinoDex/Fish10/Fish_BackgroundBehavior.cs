// Joined from MinoDex.Fish9.Fish_BackgroundBehavior (the family copy of the shared fish framework), namespace changed to MinoDex.Fish10; SetPlayerLocator added for this family's PoolView; no title sound (this family's FishSfxController has none).
using UnityEngine;

namespace MinoDex.Fish10
{
    /// <summary>
    /// Shows one background from bg per map id, schedules that map's title, picks the matching
    /// music track, and plays the switch animation between rounds.
    /// </summary>
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public GameObject[] titleObj;

        public float bgTransitionTime = 0.1f;
        public GameObject switchBackground;

        public GameObject firstLoading;

        public FishSfxController sfx;

        /// <summary>
        /// The loading cover stays up from Awake until the first CheckBackground call, even a call
        /// with a negative id.
        /// </summary>
        public void Awake()
        {
            firstLoading.SetActive(true);

        }
        /// <summary>
        /// Map ids above 100 are reduced by 100, so 103 shows bg[2] and music track 2; after that
        /// the id must fall in 1 to bg.Length. Tweens on this object, including an earlier title
        /// delay, are cancelled before the new map is set.
        /// </summary>
        public void CheckBackground(int i, float time)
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

            LeanTween.cancel(gameObject);
            foreach (var go in bg)
            {
                go.SetActive(false);
            }

            bg[i-1].SetActive(true);

            // If ChangeBackground ran earlier, the exit half of the switch animation plays now
            // that the new background is active.
            if (switchBg)
            {
                switchBg = false;
                switchBackground.GetComponent<Animator>().Play("ExitSwitchBackground");
            }

            // Only maps 1, 3, 4 and 5 have a title. It appears after time seconds, and a time of 0
            // skips it.
            if (i == 1 || i == 3 || i == 4  || i == 5)
            {
                int k = i;

                if (time > 0)
                {
                    LeanTween.delayedCall(gameObject, time, () =>
                    {
                        showTitle(k);
                    });

                }            
            }

            FishMusicController musicCtrl = FindObjectOfType<FishMusicController>();
            if (musicCtrl != null)
            {
                // Reset index to 0 matching to background music track
                musicCtrl.SetBgm(i - 1);
            }
        }

        /// <summary>
        /// The title stays up for 5 seconds. Its hide tween is tied to the title object, so
        /// cancelling this object's tweens in CheckBackground does not stop it.
        /// </summary>
        public void showTitle(int i)
        {
            titleObj[i - 1].SetActive(true);

            Handheld.Vibrate();

            LeanTween.delayedCall(titleObj[i-1], 5f, () =>
            {
                titleObj[i - 1].SetActive(false);
            });
        }

        public void CheckBackground(int i)
        {

            CheckBackground(i, 300f);
        }

        // Marks the player's own gun for a few seconds after sitting (Fish10 PoolView).
        public GameObject playerLocator;

        /// <summary>
        /// Does nothing if no locator is set. Each call moves the locator and schedules another
        /// 3-second hide, so an earlier timer can hide a newer showing.
        /// </summary>
        public void SetPlayerLocator(Vector3 position)
        {
            if (playerLocator == null)
            {
                return;
            }
            playerLocator.transform.position = position;
            playerLocator.SetActive(true);
            LeanTween.delayedCall(playerLocator, 3f, () =>
            {
                playerLocator.SetActive(false);
            });
        }

        /// <summary>
        /// Only the entry half of the animation starts here; the exit half waits for the next
        /// CheckBackground call.
        /// </summary>
        public void ChangeBackground()
        {
            switchBg = true;
            switchBackground.GetComponent<Animator>().Play("EntrySwitchBackground");
        }

        bool switchBg = false;

    }
}
