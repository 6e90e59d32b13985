/*
 * Runs the in-game side menu. A toggle slides it between open and closed x positions, and its
 * buttons go back to the lobby scene, open the paytable, toggle the local gun's auto shot, and
 * switch sound and music on or off. Sound and music each use a pair of buttons, where index 0
 * shows when off and 1 when on. Every toggle press reads the managers' current state into
 * musicStatus and soundStatus and shows the matching buttons, and the mute handlers then flip
 * those cached flags. Listeners are added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace MinoDex.Dino
{
    public class Dino_MenuBehavior : MonoBehaviour
    {
        [Space(10)]
        public float openPositionX = 5f;
        public float closePositionX = -99f;

        public GameObject menuObject;
        public GameObject loadingObject;
        public Button homeButton;
        public Button infoButton;
        public Button[] soundButton;        // 0 For off, 1 For on.
        public Button[] musicButton;        // 0 For muisc off, 1 For music on.
        public Button autoButton;
        public Button toggleButton;
        public GameObject openArrowObject;
        public GameObject closeArrowObject;
        public Dino_Paytable paytable;

        public Sound buttonSound;

        private bool isTransition;
        /// <summary>
        /// Start overwrites this to false and snaps the panel to closePositionX, so the menu begins
        /// closed.
        /// </summary>
        private bool isOpen = true;
        private Vector2 defaultPost;
        private Dino_PoolView pv;
        private RectTransform menuRectTrans;
        /// <summary>
        /// These flags are filled only when the toggle button is pressed. Before that they are
        /// false, so an earlier mute press takes the turn-on branch.
        /// </summary>
        private bool musicStatus;
        private bool soundStatus;

        // Start is called before the first frame update
        void Start()
        {
            pv = FindObjectOfType<Dino_PoolView>();
            menuRectTrans = menuObject.GetComponent<RectTransform>();
            // Only y is kept from the scene position; x always comes from the open and closed
            // values.
            defaultPost = menuRectTrans.anchoredPosition;
            isOpen = false;
            menuRectTrans.anchoredPosition = new Vector2(closePositionX, defaultPost.y);
            openArrowObject.SetActive(isOpen);
            closeArrowObject.SetActive(!isOpen); 
        }

        private void OnEnable()
        {
            toggleButton.onClick.AddListener(OnClickToggleButton);
            homeButton.onClick.AddListener(OnClickHomeButton);
            infoButton.onClick.AddListener(OnClickInfo);
            autoButton.onClick.AddListener(OnClickAutoShot);
            soundButton[0].onClick.AddListener(OnSoundClick);
            soundButton[1].onClick.AddListener(OnSoundClick);
            musicButton[0].onClick.AddListener(OnMusicClick);
            musicButton[1].onClick.AddListener(OnMusicClick);
        }

        private void OnDisable()
        {
            toggleButton.onClick.RemoveListener(OnClickToggleButton);
            homeButton.onClick.RemoveListener(OnClickHomeButton);
            infoButton.onClick.RemoveListener(OnClickInfo);
            autoButton.onClick.RemoveListener(OnClickAutoShot);
            soundButton[0].onClick.RemoveListener(OnSoundClick);
            soundButton[1].onClick.RemoveListener(OnSoundClick);
            musicButton[0].onClick.RemoveListener(OnMusicClick);
            musicButton[1].onClick.RemoveListener(OnMusicClick);
        }

        private void OnClickToggleButton()
        {
            if (isTransition)
            {
                return;
            }
            isTransition = true;
            
            // After the flip, startX is the old side. For example, opening moves from -99 to 5
            // over 0.15 seconds.
            isOpen = !isOpen;
            float startX = isOpen ? closePositionX : openPositionX;
            float endX = isOpen ? openPositionX : closePositionX;
            LeanTween.value(gameObject, 0f, 1f, 0.15f)
            .setOnUpdate((float t) =>
            {
                float posX = startX + (endX - startX) * t;
                menuRectTrans.anchoredPosition = new Vector2(posX, defaultPost.y);
            })
            .setOnComplete(()=> 
            {
                menuRectTrans.anchoredPosition = new Vector2(endX, defaultPost.y);
                openArrowObject.gameObject.SetActive(isOpen);
                closeArrowObject.gameObject.SetActive(!isOpen);
                isTransition = false;
            });

            // State is synced on every toggle, opening or closing, right away rather than when the
            // tween ends, so the buttons are already correct while the panel slides in.
            MusicManager musicManager = FindObjectOfType<MusicManager>();
            if (musicManager.MusicCondition())
            {
                musicStatus = true;
                musicButton[0].gameObject.SetActive(false);
                musicButton[1].gameObject.SetActive(true);
            }
            else
            {
                musicStatus = false;
                musicButton[0].gameObject.SetActive(true);
                musicButton[1].gameObject.SetActive(false);
            }

            // The click sound is requested before SoundCondition is read, so it plays even if
            // sound is reported off afterwards.
            SoundManager soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(buttonSound.clip, 1.0f, 1.0f);
            if (soundManager.SoundCondition())
            {
                soundStatus = true;
                soundButton[0].gameObject.SetActive(false);
                soundButton[1].gameObject.SetActive(true);
            }
            else
            {
                soundStatus = false;
                soundButton[0].gameObject.SetActive(true);
                soundButton[1].gameObject.SetActive(false);
            }
        }

        private void OnClickHomeButton()
        {
            // Shows the loading screen, sends the leave-table request, then starts loading the
            // lobby scene asynchronously, all in this one call.
            loadingObject.SetActive(true);
            Dino_DataManager dataManager = FindObjectOfType<Dino_DataManager>();
            dataManager.OnRequestLeaveTable();
            SceneManager.LoadSceneAsync("SM_AC_Dino_Lobby");
        }

        private void OnClickInfo()
        {
            paytable.Open();
        }

        private void OnClickAutoShot()
        {
            // If GetGunView gives null for this player id, the press is ignored.
            if (pv.GetGunView(pv.thisPlayerId) == null)
            {
                return;
            }

            // Auto toggle button doesn't have any feedback animation, so just call method right away.
            pv.GetGunView(pv.thisPlayerId).ToggleAutoShot();
        }

        public void OnMusicClick()
        {

            SoundManager soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(buttonSound.clip, 1.0f, 1.0f);

            // Branches on the cached musicStatus rather than asking MusicManager again, then flips
            // the flag to match what was sent.
            MusicManager musicManager = FindObjectOfType<MusicManager>();
            if (musicStatus == true)
            {
                musicManager.PlayOff();
                musicButton[0].gameObject.SetActive(true);
                musicButton[1].gameObject.SetActive(false);
                musicStatus = false;
            }
            else
            {
                musicManager.PlayOn();
                musicButton[0].gameObject.SetActive(false);
                musicButton[1].gameObject.SetActive(true);
                musicStatus = true;
            }
        }

        public void OnSoundClick()
        {
            // The click is requested before the branch, so when turning sound off it comes ahead
            // of PlayOff.
            SoundManager soundManager = FindObjectOfType<SoundManager>();
            soundManager.PlayOnce(buttonSound.clip, 1.0f, 1.0f);
            
            if (soundStatus == true)
            {
                soundManager.PlayOff();
                soundButton[0].gameObject.SetActive(true);
                soundButton[1].gameObject.SetActive(false);
                soundStatus = false;
            }
            else
            {
                soundManager.PlayOn();
                soundButton[0].gameObject.SetActive(false);
                soundButton[1].gameObject.SetActive(true);
                soundStatus = true;
            }
        }
    }
}
