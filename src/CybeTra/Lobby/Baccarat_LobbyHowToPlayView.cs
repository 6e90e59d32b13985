/*
 * Help panel that sets its content's size for the current language each time it is shown. It hides
 * when either the background or the close button is clicked.
 */
#region

using WelleNia.Localization;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyHowToPlayView : MonoBehaviour
    {
        [SerializeField] private GameObject background;

        [SerializeField] private GameObject closeBtn;

        [SerializeField] private GameObject content;

        private void Awake()
        {
            background.GetComponent<Button>().onClick
                .AddListener(Hide);
            closeBtn.GetComponent<Button>().onClick
                .AddListener(Hide);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            var _localization = Localization.language;


            // For En and Cn, the content is moved back to offset (0, 0) and its height is set to
            // that language's length, 4320 or 4000. Any other language leaves the content's
            // position and size as they were from before.
            if (_localization == "En")
            {
                content.GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(0, 0);
                content.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(0, 4320);
            }
            else if (_localization == "Cn")
            {
                content.GetComponent<RectTransform>().anchoredPosition =
                    new Vector2(0, 0);
                content.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(0, 4000);
            }

        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
