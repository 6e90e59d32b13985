/*
 * Confirmation panel for leaving the table. Confirm asks the scene's Baccarat_DataManager to
 * request leaving and then hides the panel; cancel only hides it.
 */
#region

using CybeTra.Lobby;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace CybeTra.Game
{
    public class Baccarat_LobbyLeaveView : MonoBehaviour
    {
        [SerializeField] private GameObject confirmButton;

        [SerializeField] private GameObject cancelButton;

        [SerializeField] private Baccarat_LobbyMainView lobbyMainView;

        private void Awake()
        {
            confirmButton.GetComponent<Button>().onClick
                .AddListener(QuitSelected);
            cancelButton.GetComponent<Button>().onClick
                .AddListener(CancelSelected);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void QuitSelected()
        {
            // The panel is hidden only after OnRequestLeaveTable returns, so if no data manager is
            // found the call throws and the panel stays open.
            var dataManager = FindObjectOfType<Baccarat_DataManager>();
            dataManager.OnRequestLeaveTable();
            gameObject.SetActive(false);
        }

        public void CancelSelected()
        {
            gameObject.SetActive(false);
        }
    }
}
