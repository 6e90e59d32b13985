/*
 * Drives the lobby map picker. Selecting an icon highlights it, shows its info and multiplier
 * panels, and turns the globe to its spot. Each enter button plays its own sound, asks the content
 * view to join room 1, 2 or 3, and shows the loading screen. Listeners are added in OnEnable and
 * all removed in OnDisable, so each enable cycle leaves one set. selectIndex remembers the last
 * choice, so tapping the same icon again changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    public class Dino_Lobby_MapSelection : MonoBehaviour
    {
        [SerializeField]
        private Dino_LobbyContentView contentView;

        public Dino_Lobby_EarthBehavior earth;
        public GameObject loadingScreen;
        public Button[] selectMapButton;
        public GameObject[] selectEffect;
        public GameObject[] info;
        public GameObject[] multiplier;
        public Button[] enterMapButton;
        public AudioClip bgm;
        public Sound buttonSfx;
        public Sound[] mapSelection;

        /// <summary>
        /// -1 means nothing is selected yet, so the first tap on any icon runs the full selection.
        /// </summary>
        private int selectIndex = -1;

        private void OnEnable()
        {
            for(int i = 0; i < selectMapButton.Length; ++i)
            {
                // Copies the loop variable so each lambda captures its own index rather than the
                // one shared by the for loop.
                int index = i;
                selectMapButton[i].onClick.AddListener(()=> { OnClickSelectionIcon(index); });
            }

            // Enter buttons 0, 1 and 2 map to room numbers 1, 2 and 3, so enterMapButton and
            // mapSelection need at least three entries.
            enterMapButton[0].onClick.AddListener(() => 
            {
                SoundManager soundManager = FindObjectOfType<SoundManager>();
                soundManager.PlayOnce(mapSelection[0].clip,1.0f, 1.0f);
                contentView.OnRequestJoinRoom(1);
                loadingScreen.SetActive(true);
            });

            enterMapButton[1].onClick.AddListener(() =>
            {
                SoundManager soundManager = FindObjectOfType<SoundManager>();
                soundManager.PlayOnce(mapSelection[1].clip,1.0f, 1.0f);
                contentView.OnRequestJoinRoom(2);
                loadingScreen.SetActive(true);
            });

            enterMapButton[2].onClick.AddListener(() =>
            {
                SoundManager soundManager = FindObjectOfType<SoundManager>();
                soundManager.PlayOnce(mapSelection[2].clip, 1.0f, 1.0f);
                contentView.OnRequestJoinRoom(3);
                loadingScreen.SetActive(true);
            });
        }

        private void OnDisable()
        {
            for (int i = 0; i < selectMapButton.Length; ++i)
            {
                selectMapButton[i].onClick.RemoveAllListeners();
            }

            for (int i = 0; i < enterMapButton.Length; ++i)
            {
                enterMapButton[i].onClick.RemoveAllListeners();
            }
        }

        void Start()
        {
            foreach(GameObject gameObject in selectEffect)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in info)
            {
                gameObject.SetActive(false);
            }
            foreach (GameObject gameObject in multiplier)
            {
                gameObject.SetActive(false);
            }
        }

        public void OnClickSelectionIcon(int index)
        {
            if(selectIndex != index)
            {
                for (int i = 0; i < selectEffect.Length; ++i)
                {
                    selectEffect[i].SetActive(index == i);
                }

                // Force refresh canvas
                for (int i = 0; i < info.Length; ++i)
                {
                    // Turning each panel off before setting its state makes the chosen one go
                    // through a disable and an enable even when it is already active.
                    info[i].SetActive(false);
                    info[i].SetActive(index == i);
                }
                for (int i = 0; i < multiplier.Length; ++i)
                {
                    multiplier[i].SetActive(false);
                }

                // Unlike the loops above, this indexes directly, so index must be valid for
                // multiplier.
                multiplier[index].SetActive(true);

                earth.RotateToSpot(index);

                SoundManager soundManager = FindObjectOfType<SoundManager>();
                soundManager.PlayOnce(buttonSfx.clip, 1.0f, 1.0f);
            }

            selectIndex = index;
        }

        /// <summary>
        /// Starts the lobby music loop; nothing in this class calls it.
        /// </summary>
        public void StartBgmMusic()
        {
            MusicManager musicManager = FindObjectOfType<MusicManager>();
            musicManager.PlayLoop(bgm);
        }
    }
}
