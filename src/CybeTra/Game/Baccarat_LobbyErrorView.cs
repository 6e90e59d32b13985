/*
 * Shows a lobby error panel with an optional message. When its close button is pressed, it plays
 * the lobby button sound, calls BackToOneS on the scene's GameImpl and shows the loading view.
 */
#region

using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace CybeTra.Game
{
    public class Baccarat_LobbyErrorView : MonoBehaviour
    {
        [SerializeField] private GameObject nettyObj;

        [SerializeField] private GameObject closeObj;

        [SerializeField] private LoadingView loadingView;

        private void Awake()
        {
            closeObj.GetComponent<Button>().onClick
                .AddListener(CloseError);
        }

        public void Show(string netty = "")
        {
            gameObject.SetActive(true);
            // Any message other than the empty string, which is the default, is written into the
            // label. The empty string hides the label so an earlier message does not stay visible.
            if (netty != string.Empty)
            {
                nettyObj.SetActive(true);
                nettyObj.GetComponent<Text>().text = netty;
            }
            else
            {
                nettyObj.SetActive(false);
            }
        }

        public void CloseError()
        {
            // Both objects are looked up in the scene on every close; if either is missing, the
            // call on it throws and the loading view is not shown.
            var sfx = FindObjectOfType<Baccarat_SfxController>();
            sfx.PlayLobbyBtn();
            var gameView = FindObjectOfType<GameImpl>();
            gameView.BackToOneS();
            loadingView.Show();
        }
    }
}
