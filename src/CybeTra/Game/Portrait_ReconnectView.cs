/*
 * Spinner shown while reconnecting. While it is active, FixedUpdate turns the bar 5 degrees around
 * negative z every physics step, and Show only activates it when it is inactive.
 */
using UnityEngine;

namespace CybeTra.Game
{
    public class Portrait_ReconnectView : MonoBehaviour
    {
        [SerializeField] private GameObject loadingBar;

        private void FixedUpdate()
        {
            loadingBar.transform.Rotate(Vector3.back * 5);
        }

        public void Show()
        {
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
