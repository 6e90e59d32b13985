/*
 * Reconnect overlay whose loading bar turns 5 degrees about the z axis on each physics step, which
 * only happens while the overlay is active.
 */
#region

using UnityEngine;

#endregion

namespace CybeTra.Game
{
    public class Baccarat_LobbyReconnectView : MonoBehaviour
    {
        [SerializeField] private GameObject loadingBar;

        private void FixedUpdate()
        {
            loadingBar.transform.Rotate(Vector3.back * 5f);
        }

        public void Show()
        {
            // Repeated Show calls leave an already active overlay as it is.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
