/*
 * Runs a popup panel for the lobby info: a close button and a scroll view are wired up once in
 * Awake, Show and Hide each play a sound and switch the panel on or off, and a "more" indicator
 * follows the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;


namespace CybeTra.Game
{
    public class Baccarat_LobbyTopInfoView : MonoBehaviour
    {
        [SerializeField]
        private GameObject closeButton;
        [SerializeField]
        private GameObject infoScrollView;
        [SerializeField]
        private GameObject moreContent;

        /// <summary>
        /// Awake runs the first time the object becomes active, so when the panel starts inactive
        /// its listeners are added on the first Show.
        /// </summary>
        void Awake()
        {
            closeButton.GetComponent<Button>().onClick.AddListener(Hide);
            infoScrollView.GetComponent<ScrollRect>().onValueChanged.AddListener(OnScrollChanged);
        }

        public void Show()
        {
            // The sound controller is looked up in the scene on every call, not cached.
            Baccarat_SfxController baccaratSfxController = FindObjectOfType(typeof(Baccarat_SfxController)) as Baccarat_SfxController;
            baccaratSfxController.PlayPopUp();
            gameObject.SetActive(true);

        }

        public void Hide()
        {
            Baccarat_SfxController baccaratSfxController = FindObjectOfType(typeof(Baccarat_SfxController)) as Baccarat_SfxController;
            baccaratSfxController.PlayEmptyBtn();
            gameObject.SetActive(false);
        }

        private void OnScrollChanged(Vector2 value)
        {
            // The vertical normalized position is 0 at the bottom, so the indicator hides once the
            // user has scrolled to the end and shows again above it.
            if (value.y <= 0)
            {
                moreContent.SetActive(false);
            }
            else
            {
                moreContent.SetActive(true);
            }
        }
    }

}
