// Project class (was missing): the landscape "you win" banner with the round's payout.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_YouWinView : MonoBehaviour
    {
        [SerializeField] private GameObject winContent;
        [SerializeField] private Text winText;
        [SerializeField] private float showSeconds = 3f;

        public int LastWin { get; private set; }

        /// <summary>
        /// Stores the amount, shows it formatted by SplitAmount and restarts the hide timer. Each
        /// of several quick wins stays up for showSeconds (3 by default) from its own call.
        /// </summary>
        public void ShowWin(int amount)
        {
            LastWin = amount;
            gameObject.SetActive(true);
            winContent.SetActive(true);
            winText.text = AmtDisplayCalculation.SplitAmount(amount);
            StopAllCoroutines();
            StartCoroutine(HideLater());
        }

        /// <summary>
        /// Hides only winContent; the view object stays active for the next ShowWin.
        /// </summary>
        private IEnumerator HideLater()
        {
            yield return new WaitForSeconds(showSeconds);
            winContent.SetActive(false);
        }
    }
}
