// Project class (was missing): the landscape banner saying a bet was taken or refused.
using System.Collections;
using UnityEngine;

namespace CybeTra.Game
{
    public class Landscape_BetStatusView : MonoBehaviour
    {
        [SerializeField] private GameObject successContent;
        [SerializeField] private GameObject failedContent;
        [SerializeField] private float showSeconds = 1.5f;

        public bool LastSucceeded { get; private set; }

        public void ShowSuccessBet()
        {
            Show(true);
        }

        public void ShowFailedBet()
        {
            Show(false);
        }

        /// <summary>
        /// Both contents are set on every call, so only the matching one shows. StopAllCoroutines
        /// cancels any pending hide, so a second result within showSeconds stays up a full
        /// showSeconds from the latest call.
        /// </summary>
        private void Show(bool success)
        {
            LastSucceeded = success;
            gameObject.SetActive(true);
            successContent.SetActive(success);
            failedContent.SetActive(!success);
            StopAllCoroutines();
            StartCoroutine(HideLater());
        }

        /// <summary>
        /// Hides only the two contents; the view's own object stays active, and the next Show
        /// switches a content back on.
        /// </summary>
        private IEnumerator HideLater()
        {
            yield return new WaitForSeconds(showSeconds);
            successContent.SetActive(false);
            failedContent.SetActive(false);
        }
    }
}
