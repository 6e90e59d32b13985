/*
 * Confirmation popup for leaving the game back to the wider app. Awake wires the two buttons.
 * Confirm plays a sound, force-disconnects the data manager, calls GameImpl.BackToOneS and shows
 * the loading view. Cancel plays the close sound and hides the popup.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace CybeTra.Game
{
    public class Landscape_LeaveLobbyView : MonoBehaviour
    {
        //**
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject confirmButton;
        [SerializeField] private GameObject cancelButton;
        [SerializeField] private LoadingView loadingView;
        // External
        private GameImpl gameImpl;
        private Baccarat_SfxController sfxController;

        //**
        //* Unity Function

        private void Awake()
        {
            // Both lookups run once in Awake, so a GameImpl and a Baccarat_SfxController must
            // already exist in the scene; QuitSelected and CancelSelected use them without null
            // checks.
            gameImpl = FindObjectOfType<GameImpl>();
            sfxController = FindObjectOfType<Baccarat_SfxController>();
            confirmButton.GetComponent<Button>().onClick.AddListener(QuitSelected);
            cancelButton.GetComponent<Button>().onClick.AddListener(CancelSelected);
        }

        //**
        //* Public Friend Function
        // Show / Hide
        public void Show()
        {
            gameObject.SetActive(true);
        }

        //**
        //* Event Callback
        public void QuitSelected()
        {
            sfxController.PlayLobbyBtn();
            // The data manager is looked up on every quit rather than cached.
            Baccarat_DataManager dataManager = FindObjectOfType<Baccarat_DataManager>();
            // Disconnects before BackToOneS is called, and the loading view is only shown after
            // both.
            dataManager.ForceDisconnect();
            gameImpl.BackToOneS();
            loadingView.Show();
        }

        public void CancelSelected()
        {
            sfxController.PlayClosePopUp();
            gameObject.SetActive(false);
        }
    }
}
