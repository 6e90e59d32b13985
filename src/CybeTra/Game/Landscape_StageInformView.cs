/*
 * Toggles three round-status banners: place bet, no more bet and waiting for the next round.
 * ShowPlaceBet plays its sound only when asked, while ShowNoMoreBet always plays one, each through
 * a Baccarat_SfxController located in the scene at call time. The other methods only switch
 * banners on or off.
 */
using CybeTra.Sound;
using UnityEngine;

namespace CybeTra.Game
{
    public class Landscape_StageInformView : MonoBehaviour
    {
        // ================================= Variable =================================
        [SerializeField]
        private GameObject waitingNextObj;

        [SerializeField]
        private GameObject noMoreBetObj;

        [SerializeField]
        private GameObject placeBetObj;

        // ================================= Public Function =================================
        public void ShowPlaceBet(bool sfx)
        {
            placeBetObj.SetActive(true);
            if (sfx)
            {
                // The controller is looked up with FindObjectOfType on every call rather than
                // cached.
                Baccarat_SfxController controller = FindObjectOfType<Baccarat_SfxController>();
                controller.PlaceYourBet();
            }
        }

        public void HidePlaceBet()
        {
            placeBetObj.SetActive(false);
        }

        public void ShowNoMoreBet()
        {
            // Turns off the other two banners so that only "no more bet" is visible.
            placeBetObj.SetActive(false);
            noMoreBetObj.SetActive(true);
            waitingNextObj.SetActive(false);

            Baccarat_SfxController controller = FindObjectOfType<Baccarat_SfxController>();
            controller.NoMoreBet();
        }

        public void HideNoMoreBet()
        {
            noMoreBetObj.SetActive(false);
        }

        /// <summary>
        /// Hides all three banners without playing any sound.
        /// </summary>
        public void Reset()
        {
            placeBetObj.SetActive(false);
            noMoreBetObj.SetActive(false);
            waitingNextObj.SetActive(false);
        }

        public void ShowWaiting()
        {
            // Leaves the other banners as they are, so a caller that wants only this one showing
            // must hide them first.
            waitingNextObj.SetActive(true);
        }

        public void HideWaiting()
        {
            waitingNextObj.SetActive(false);
        }
    }
}
