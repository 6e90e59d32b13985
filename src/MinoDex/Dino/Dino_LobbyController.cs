/*
 * Wires the lobby's paytable, setting and exit buttons to their handlers. Exit first clears the
 * data manager through CleanUp, then calls BackToOneS on the GameImpl found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
    public class Dino_LobbyController : MonoBehaviour
    {
        public Dino_Paytable paytable;
        public Dino_LobbySetting setting;
        public Button paytableButton;
        public Button settingButton;
        public Button exitButton;

        /// <summary>
        /// Listeners are added in Awake and nothing here removes them, so they stay for the
        /// object's lifetime.
        /// </summary>
        void Awake()
        {
            paytableButton.onClick.AddListener(OnPaytableClick);
            settingButton.onClick.AddListener(OnSettingClick);
            exitButton.onClick.AddListener(OnExitClick);
        }

        public void OnPaytableClick()
        {
            paytable.Open();
        }

        public void OnSettingClick()
        {
            setting.Open();
        }

        public void OnExitClick()
        {
            Dino_DataManager dataManager = FindObjectOfType<Dino_DataManager>();
            dataManager.CleanUp();

            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.BackToOneS();
        }
    }
}
