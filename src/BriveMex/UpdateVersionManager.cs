/*
 * Runs an in-app update download: ShowUpdatePopup stores the URL, and clicking the update button
 * calls OpenUpdate, which slides this object to the zero position, swaps the button for spinning
 * indicators, and starts the download. FixedUpdate then polls the updater every physics step,
 * writes its progress into the percentage text and, once it reports done, turns the same button
 * into an install button. The texts come from the locale behaviour found in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;

namespace BriveMex
{
    public class UpdateVersionManager : MonoBehaviour
    {
        [SerializeField] private GameObject updateButton;
        private Button updateBtn;
        private string updateURL;

        [SerializeField] private GameObject titleUpdateDescription;
        [SerializeField] private GameObject buttonText;
        [SerializeField] private GameObject background;

        [Header("Indicator")]   
        [SerializeField] private GameObject indicatorsParentObject;
        [SerializeField] private GameObject animationObj;
        [SerializeField] private GameObject animationObj2;
        [SerializeField] private GameObject percentage;

        private VMAppUpdater vmAppUpdater;
        private int newVersionInfo = -1;
        private LobbyLocaleDependentBehaviour lobbyLocale;

        private bool hasPreparedToDownloadAndroid = false;
        private bool hasDisplayedDownloadCompleted = false;
        /// <summary>
        /// Awake caches the Button before OnEnable runs, because OnEnable adds the click listener
        /// to it.
        /// </summary>
        private void Awake()
        {
            vmAppUpdater = new VMAppUpdater();
            indicatorsParentObject.SetActive(false);
            updateButton.SetActive(true);
            updateBtn = updateButton.GetComponent<Button>();
        }

        void Start()
        {
            lobbyLocale = FindObjectOfType<LobbyLocaleDependentBehaviour>();
        }

        private void AndroidOnlyFixedUpdateFunction()
        {
            if (hasPreparedToDownloadAndroid && vmAppUpdater != null)
            {
                // Progress is shown only after a download has started, written in its plain
                // ToString form.
                percentage.GetComponent<Text>().text = vmAppUpdater.androidOnlyDownloadProgress.ToString();
            }

            // The flag makes the switch to install happen once; without it the listener swap would
            // repeat every physics step.
            if (!hasDisplayedDownloadCompleted && vmAppUpdater.isDone)
            {
                hasDisplayedDownloadCompleted = true;
                titleUpdateDescription.GetComponent<Text>().text = lobbyLocale.TitleUpdatingDescription.GetString().ToString();
                buttonText.GetComponent<Text>().text = lobbyLocale.TitleInstall.GetString().ToString();
                // OpenUpdate is removed so that a click now installs instead of starting the
                // download again.
                updateBtn.onClick.RemoveListener(OpenUpdate);
                updateBtn.onClick.AddListener(vmAppUpdater.InstallApk);
                updateButton.SetActive(true);
            }
        }

        void FixedUpdate()
        {
            AndroidOnlyFixedUpdateFunction();
        }

        private void OnEnable()
        {
            updateBtn.onClick.AddListener(OpenUpdate);
        }

        private void OnDisable()
        {
            updateBtn.onClick.RemoveListener(OpenUpdate);
        }

        private void PreparingAndroidDownloadingState()
        {
            titleUpdateDescription.GetComponent<Text>().text = lobbyLocale.TitleUpdatingDescription.GetString().ToString();
            updateButton.SetActive(false);
            indicatorsParentObject.SetActive(true);
            // setRepeat(-1) spins both indicators without end, in opposite directions, one full
            // turn per second.
            LeanTween.rotateAround(animationObj, Vector3.forward, 360.0f, 1.0f).setRepeat(-1);
            LeanTween.rotateAround(animationObj2, Vector3.back, 360.0f, 1.0f).setRepeat(-1);
        }

        /// <summary>
        /// Only stores the values; nothing on screen changes until the button is clicked.
        /// </summary>
        public void ShowUpdatePopup(string url,int newVersionInfo = -1)
        {
            this.newVersionInfo = newVersionInfo;
            updateURL = url;
        }

        public void OpenUpdate()
        {
            Debug.Log("Click to update the APP.");
            LeanTween.move(this.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack);
            // Set before the download starts so that the next FixedUpdate begins showing progress.
            hasPreparedToDownloadAndroid = true;
            PreparingAndroidDownloadingState();
            vmAppUpdater.Download(this, updateURL);
        }
    }
}
