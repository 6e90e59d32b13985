/*
 * Opens and closes the scoreboard content panel. The button handlers added in Awake also play the
 * scoreboard up and down sounds. The Other variants toggle the same panel without sound, for
 * callers outside this button pair.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    public class Portrait_MiniScoreBoardView : MonoBehaviour
    {
        [SerializeField] private GameObject scoreBoardBtn;
        [SerializeField] private GameObject scoreBoardBackgroundBtn;
        [SerializeField] private GameObject scoreBoardContent;
        [SerializeField] private Landscape_MiniScoreBoardView scoreBoardView;

        private void Awake()
        {
            scoreBoardBtn.GetComponent<Button>().onClick.AddListener(ShowScoreBoardContent);
            scoreBoardBackgroundBtn.GetComponent<Button>().onClick.AddListener(HideScoreBoardContent);
        }

        public void ShowScoreBoardContent()
        {
            scoreBoardContent.SetActive(true);
            // The sound controller is looked up on each click, so one must exist in the scene when
            // the button is pressed.
            Baccarat_SfxController sfxController = GameObject.FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayScoreboardUp();
        }

        public void ShowOtherScoreBoard()
        {
            scoreBoardContent.SetActive(true);
        }

        public void HideScoreBoardContent()
        {
            scoreBoardContent.SetActive(false);
            Baccarat_SfxController sfxController = GameObject.FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayScoreboardDown();
        }

        public void HideOtherScoreBoardContent()
        {
            scoreBoardContent.SetActive(false);
        }
    }
}
