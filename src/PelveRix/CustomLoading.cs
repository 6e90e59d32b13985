/*
 * Drives a row of animated chip markers as a loading progress bar. Start records each chip's
 * resting local position, HideChips pushes the chips aside and deactivates them, and
 * ActiveChipsAnimation reveals chips and tweens them back into place as the fill amount grows,
 * remembering the last chip already shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PelveRix
{
    public class CustomLoading : MonoBehaviour
    {
        [Header("Loading Progress Bar")]
        [SerializeField] private GameObject chipsLoadingBar;
        [SerializeField] private Animator[] chips;
        [SerializeField] private Vector3[] chipsPos;
        [SerializeField] private Text txtLoadingText;
        private List<string[]> tipsList = new List<string[]>();
        private int previousChipsCount;
        private float chipsFillAmount;
        private bool activeProgress;

        private void Awake()
        {
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        void Start()
        {
            // Overwrites any serialized positions with the chips' positions at Start, so HideChips
            // must not run before Start or the tweens would return chips to the parked spot.
            chipsPos = new Vector3[chips.Length];

            for (int i = 0; i < chips.Length; i++)
            {
                chipsPos[i] = chips[i].transform.localPosition;
            }
        }

        private void OnSceneFinishLoading()
        {
        }

        private void ActiveChipsAnimation(float fillAmount)
        {
            // Each chip owns an equal share of 0 to 1, and the last index whose start is at or
            // below the fill wins: with 4 chips (share 0.25) and fill 0.6, indices 0, 1 and 2
            // qualify, so lastChipIndex is 2. Index 0 qualifies for any fill of 0 or more.
            int lastChipIndex = 0;
            float chipShare = 1f / chips.Length;
            this.chipsFillAmount = fillAmount;
            for (int i = 0; i < chips.Length; i++)
            {
                if (this.chipsFillAmount >= i * chipShare)
                {
                    lastChipIndex = i;
                }
            }
            if (lastChipIndex > this.previousChipsCount)
            {
                // Starts at the previous index, so the previously last chip is replayed with
                // chipsEffect and only the new last chip plays chipsIdle; a fill that reaches no
                // new chip changes nothing.
                for (int j = this.previousChipsCount; j <= lastChipIndex; j++)
                {
                    chips[j].gameObject.SetActive(true);
                    LeanTween.moveLocal(chips[j].gameObject, chipsPos[j], 0.15f);
                    if (j == lastChipIndex)
                    {
                        chips[j].Play("chipsIdle");
                    }
                    else
                    {
                        chips[j].Play("chipsEffect");
                    }
                }
            }
            // Stored even when the fill drops, so a later rise replays from the lower index.
            this.previousChipsCount = lastChipIndex;
        }

        private void HideChips()
        {
            for (int i = 0; i < chips.Length; i++)
            {
                // Parks each chip at local x 330 plus its index, keeping y and z, as the start
                // point for the tween back to its stored position.
                chips[i].transform.localPosition = new Vector3(i + 330, chips[i].transform.localPosition.y, chips[i].transform.localPosition.z);
                chips[i].gameObject.SetActive(false);
            }

            this.previousChipsCount = 0;
            this.chipsFillAmount = 0f;
        }
    }
}
