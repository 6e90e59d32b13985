// Project class (was missing, written from its caller PoolView.SpecialWinFeatureHandler): the own player's big-win presentation for a special fish.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    /// <summary>
    /// Shows the bet and a win that counts up from 0, holds it, hides the panel and then calls
    /// back (PoolView unlocks the gun there).
    /// </summary>
    public class SpecialWinPresenter : MonoBehaviour
    {
        [SerializeField] GameObject panel;
        [SerializeField] Text betText;
        [SerializeField] Text winText;
        [SerializeField] float countUpTime = 2f;
        [SerializeField] float holdTime = 2f;

        public void Setup()
        {
            if (panel != null)
            {
                panel.SetActive(false);
            }
        }

        public void ExecutePresentation(int betAmount, double winAmount, Action onCompletedCallback)
        {
            if (panel != null)
            {
                panel.SetActive(true);
            }
            if (betText != null)
            {
                betText.text = betAmount.ToString();
            }
            if (winText != null)
            {
                winText.text = "0";
            }

            LeanTween.value(gameObject, 0f, 1f, countUpTime).setOnUpdate((float t) =>
            {
                if (winText != null)
                {
                    winText.text = (winAmount * t).ToString("###,###,###,##0");
                }
            }).setOnComplete(() =>
            {
                if (winText != null)
                {
                    winText.text = winAmount.ToString("###,###,###,##0");
                }
                LeanTween.delayedCall(gameObject, holdTime, () =>
                {
                    if (panel != null)
                    {
                        panel.SetActive(false);
                    }
                    if (onCompletedCallback != null)
                    {
                        onCompletedCallback();
                    }
                });
            });
        }
    }
}
