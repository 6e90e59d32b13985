/*
 * Shows an app-update popup and drives the download and install flow through VMAppUpdater.
 * ShowUpdatePopup stores the download URL and version number, fills in the localized text and
 * slides the popup into place. Clicking the button runs OpenUpdate, which hides the button, starts
 * two spinners and begins the download. FixedUpdate then polls the updater for progress. Once the
 * updater reports it is done, the button is rewired from OpenUpdate to InstallApk. The class also
 * registers with the language manager, so ChangeLanguage rewrites the title and button text
 * whenever the locale changes.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
    using Utils = ValbeTia.Utils;
    using VMAppUpdater = BriveMex.VMAppUpdater;

    public class UpdateVersionManager : MonoBehaviour, ILanguageManager
    {
        [SerializeField] private GameObject updateButton;
        private Button updateBtn;
        private string updateURL;

        [SerializeField] private GameObject titleUpdateDescription;
        [SerializeField] private GameObject buttonText;
        [SerializeField] private GameObject background;

        /// <summary>
        /// Indicator
        /// </summary>
        [Header("Indicator")]
        [SerializeField] private GameObject indicatorsParentObject;
        [SerializeField] private GameObject animationObj;
        [SerializeField] private GameObject animationObj2;
        [SerializeField] private GameObject percentage;

        VMAppUpdater vmAppUpdater;
        /// <summary>
        /// Stays -1 unless ShowUpdatePopup receives a version; ChangeLanguage formats this value
        /// into the localized title.
        /// </summary>
        private int newVersionInfo = -1;
        /// <summary>
        /// Set only by OpenUpdate; until then the percentage label is not refreshed.
        /// </summary>
        private bool hasPreparedToDownloadAndroid = false;
        /// <summary>
        /// Latches after the first frame in which the updater reports done, so the text and
        /// listener swap happen once.
        /// </summary>
        private bool hasDisplayedDownloadCompleted = false;

        private void Awake()
        {
            // The updater is created here rather than lazily, because FixedUpdate reads
            // vmAppUpdater.isDone on every physics step from the start.
            vmAppUpdater = new VMAppUpdater();
            indicatorsParentObject.SetActive(false);
            updateButton.SetActive(true);
            // Cached in Awake because OnEnable, which Unity runs straight after Awake on the same
            // object, already adds a listener to it.
            updateBtn = updateButton.GetComponent<Button>();
        }

        void Start()
        {
            Utils.LanguageManager.Register(this);
        }
        //Use to display Percentage
        void AndroidOnlyFixedUpdateFunction()
        {
            if (hasPreparedToDownloadAndroid && vmAppUpdater != null)
            {
                // Writes the updater's progress value as-is through ToString, with no percent sign
                // or rounding added here.
                percentage.GetComponent<Text>().text = vmAppUpdater.androidOnlyDownloadProgress.ToString();
            }
            //Show installation button when download has complete

            if (hasDisplayedDownloadCompleted == false && vmAppUpdater.isDone == true)
            {
                // The flag is set before the UI changes so that later steps skip this block, even
                // though isDone stays true.
                hasDisplayedDownloadCompleted = true;
                titleUpdateDescription.GetComponent<Text>().text = Utils.LanguageManager.CurrentLocaleData().appUpdateDownloaded;
                buttonText.GetComponent<Text>().text = Utils.LanguageManager.CurrentLocaleData().install;

                // Removing OpenUpdate first means a click now installs the APK instead of starting
                // another download.
                updateBtn.onClick.RemoveListener(OpenUpdate);
                updateBtn.onClick.AddListener(vmAppUpdater.InstallApk);
                updateButton.SetActive(true);
            }
        }

        /// <summary>
        /// Frame 
        /// </summary>
        private void FixedUpdate()
        {
            AndroidOnlyFixedUpdateFunction();
        }
        //add event listener here
        void OnEnable()
        {
            // Paired with OnDisable so that disabling and re-enabling the popup does not stack
            // duplicate OpenUpdate listeners.
            updateBtn.onClick.AddListener(OpenUpdate);
        }
        //remove eventlistener
        void OnDisable()
        {
            updateBtn.onClick.RemoveListener(OpenUpdate);
        }
        //show downloading state
        private void PreparingAndroidDownloadingState()
        {
            titleUpdateDescription.GetComponent<Text>().text = Utils.LanguageManager.CurrentLocaleData().appUpdating;
            updateButton.SetActive(false);
            indicatorsParentObject.SetActive(true);
            // Each spinner turns 360 degrees per second, and setRepeat(-1) loops it without end;
            // the second spins the opposite way around Vector3.back.
            LeanTween.rotateAround(animationObj, Vector3.forward, 360, 1).setRepeat(-1);
            LeanTween.rotateAround(animationObj2, Vector3.back, 360, 1).setRepeat(-1);
        }

        public void ShowUpdatePopup(string url, int newVersionInfo = -1)
        {
            // Stored before ChangeLanguage runs, because that method formats this number into the
            // title.
            this.newVersionInfo = newVersionInfo;
            updateURL = url;

            ChangeLanguage(Utils.LanguageManager.CurrentLocaleData());

            // easeOutBack overshoots slightly before settling at Vector3.zero over 0.3 seconds.
            LeanTween.move(gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack);
        }

        //call when player click to update the app
        private void OpenUpdate()
        {
            Debug.Log("Click to update the APP.");
            // Raised before the download starts so the next FixedUpdate already shows progress.
            hasPreparedToDownloadAndroid = true;
            PreparingAndroidDownloadingState();
            vmAppUpdater.Download(this, updateURL);

        }
        public void ChangeLanguage(Utils.LanguageData manager)
        {
            if (titleUpdateDescription != null)
                titleUpdateDescription.GetComponent<Text>().text = string.Format(manager.titleUpdateDescription, newVersionInfo);
            if (buttonText != null)
                buttonText.GetComponent<Text>().text = manager.titleUpdate;
        }
    }
}
