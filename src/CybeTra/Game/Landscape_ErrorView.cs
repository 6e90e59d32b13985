/*
 * Error popup shown when the connection is lost. Show takes optional detail text and shows or
 * hides the text object depending on whether that text is empty. Closing plays the lobby sound,
 * calls BackToOneS on the scene's GameImpl and shows the scene-change loading view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    public class Landscape_ErrorView : MonoBehaviour
    {
        [SerializeField] private GameObject nettyObj;
        [SerializeField] private GameObject closeObj;
        [SerializeField] private LoadingView loadingView;

        private void Awake() => closeObj.GetComponent<Button>().onClick.AddListener(CloseError);

        public void Show(string netty = "")
        {
            gameObject.SetActive(true);
            // The empty default hides the text object instead of showing a blank line.
            if(netty != string.Empty)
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
            Baccarat_SfxController sfxController = FindObjectOfType<Baccarat_SfxController>();
            sfxController.PlayLobbyBtn();
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.BackToOneS();
            loadingView.ShowChangeScene();
        }
    }
}
