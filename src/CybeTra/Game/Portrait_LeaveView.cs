/*
 * Confirmation dialog for leaving the table. Cancel only hides the dialog. Confirm shows the
 * loading overlay, asks the data manager to leave the table, then loads the lobby scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_LeaveView : MonoBehaviour
    {
        [SerializeField] private GameObject confirmButton;
        [SerializeField] private GameObject cancelButton;
        [SerializeField] private LoadingView loadingView;

        private void Awake()
        {
            confirmButton.GetComponent<Button>().onClick.AddListener(QuitSelected);
            cancelButton.GetComponent<Button>().onClick.AddListener(CancelSelected);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// The overlay is shown first, so it is up before the leave request and the scene load that
        /// replaces this scene.
        /// </summary>
        public void QuitSelected()
        {
            loadingView.ShowChangeScene();
            Baccarat_DataManager dataManager = GameObject.FindObjectOfType<Baccarat_DataManager>();
            dataManager.OnRequestLeaveTable();
            UnityEngine.SceneManagement.SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
        }

        public void CancelSelected()
        {
            gameObject.SetActive(false);
        }
    }
}
