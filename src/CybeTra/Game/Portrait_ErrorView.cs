/*
 * Shows the connection error panel, with or without a message line. Its close button plays the
 * lobby sound, calls GameImpl.BackToOneS, switches the top view's resolution and shows the loading
 * view, in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    public class Portrait_ErrorView : MonoBehaviour
    {
        [SerializeField] private GameObject nettyObj;
        [SerializeField] private GameObject closeObj;

        [SerializeField] private Portrait_TopView topView;
        [SerializeField] private LoadingView loadingView;

        private void Awake()
        {
            // The listener is added once, when the component first wakes.
            closeObj.GetComponent<Button>().onClick.AddListener(CloseError);
        }

        public void Show(string netty = "")
        {
            gameObject.SetActive(true);
            // The default empty message hides the text object, so no blank line is shown.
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
            // Both lookups search the loaded scene at click time, and each expects one instance of
            // its type to be present.
            Baccarat_SfxController sfxController = GameObject.FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayLobbyBtn();
            GameImpl gameImpl = GameObject.FindObjectOfType<GameImpl>();
            gameImpl.BackToOneS();
            topView.SwitchResolution();
            loadingView.ShowChangeScene();
        }
    }
}
