/*
 * Scrollable how-to-play popup that both the background and the close button dismiss. Each Show
 * moves the content back to position 0,0 and sets its height by language: 4320 for "En" and 4000
 * for "Cn". Any other language keeps the height last set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_HowToPlayView : MonoBehaviour
    {
        [SerializeField] private GameObject background;
        [SerializeField] private GameObject closeBtn;
        [SerializeField] private GameObject content;
        private void Awake()
        {
            background.GetComponent<Button>().onClick.AddListener(Hide);
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
        }
        public void Show()
        {
            gameObject.SetActive(true);
            // The language is read on every Show, so a language change takes effect the next time
            // the popup opens.
            string language = WelleNia.Localization.Localization.language;
            if (language == "En")
            {
                content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 4320);
            }
            else if (language == "Cn")
            {
                content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 4000);
            }
        }
        public void Hide() => gameObject.SetActive(false);
    }
}
