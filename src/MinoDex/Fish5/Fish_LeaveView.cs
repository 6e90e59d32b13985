/*
 * Leave-confirmation dialog: confirm cleans up the fish data manager and then calls BackToOneS on
 * the game object, while cancel only hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MinoDex.Fish5
{
    public class Fish_LeaveView : MonoBehaviour
    {
        [SerializeField] private GameObject confirmButton;
        [SerializeField] private GameObject cancelButton;

        void Awake()
        {
            confirmButton.GetComponent<Button>().onClick.AddListener(ConfirmLeave);
            cancelButton.GetComponent<Button>().onClick.AddListener(Hide);
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        public void ConfirmLeave()
        {
            // Both objects are found by a scene search at click time, so each must exist in the
            // loaded scene when confirm is pressed.
            FishDataManager dataManager = FindObjectOfType<FishDataManager>();
            dataManager.CleanUp();

            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.BackToOneS();
        }
    }
}
