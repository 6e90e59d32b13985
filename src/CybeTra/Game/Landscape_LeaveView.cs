/*
 * Confirmation popup for leaving the table back to the baccarat lobby scene. QuitSelected is also
 * called by the idle view when its countdown runs out, so it works whether or not this popup is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace CybeTra.Game
{
    public class Landscape_LeaveView : MonoBehaviour
    {
        //**
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject confirmButton;
        [SerializeField] private GameObject cancelButton;
        [SerializeField] private LoadingView loadingView;

        //**
        //* Unity Function

        private void Awake()
        {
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
            // The loading view is shown before the leave request and the scene load so it covers
            // the switch.
            loadingView.ShowChangeScene();
            Baccarat_DataManager dataManager = FindObjectOfType<Baccarat_DataManager>();
            dataManager.OnRequestLeaveTable();
            // Loads by scene name, so the lobby scene must be in the build settings under exactly
            // this name.
            SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
        }

        public void CancelSelected()
        {
            gameObject.SetActive(false);
        }
    }
}
