/*
 * A developer popup for entering the player id, player name, tournament service URL, game login
 * URL, operator id and a disable-back setting. It opens on its own at Start when the manager is
 * not logged in; after that ShowPopup opens it only on the fifth call, each within half a second
 * of the previous one. OK checks that no field is empty and passes all values to
 * AssignEnviromentVariables. On the mobile display type both URL fields can instead be filled by
 * scanning a QR code with the camera, and Update drives the scanner and starts a new scan once
 * restartTime has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using BarcodeScanner;
using BarcodeScanner.Scanner;

namespace BriveMex.MINITournament
{
    public class MINITournamentDevInputPopup : PopupPanelBehaviour
    {
        #region Private variables

        private MINITournamentGameController mTournamentController;
        /// <summary>
        /// Created on the first scan request when the display type is mobile, reused after that,
        /// and destroyed in OnDestroy.
        /// </summary>
        private IScanner mBarcodeScanner;

        #endregion Private variables

        #region Inspector Assignable

        [Header("UI Reference")]
        [SerializeField]
        private InputField ifPlayerID;
        [SerializeField]
        private InputField ifPlayerName;
        [SerializeField]
        private InputField ifTournamentServiceUrl;
        [SerializeField]
        private InputField ifGameLoginUrl;
        [SerializeField]
        private InputField ifOperatorId;
        [SerializeField]
        private Toggle toggleDisableBack;
        [SerializeField]
        private Button btnOK;
        [SerializeField]
        private CanvasGroup cgParentCameraTexture;
        [SerializeField]
        private RawImage rawImgCameraTexture;
        [SerializeField]
        private Button btnScanTournamentServiceUrl;
        [SerializeField]
        private Button btnScanGameLoginUrl;
        [SerializeField]
        private Button btnQuit;
        [SerializeField]
        private Button btnQuitQR;
        #endregion Inspector Assignable

        #region Private variables

        private const int activateTapCount = 5; //The number of time it need to tap the object to active the enviroment

        private int tapCount; //How many time it has been tapped

        private float lastTapTime; //The last time it has been tapped

        /// <summary>
        /// Set by the two scan buttons to the field that gets the next decoded value; cleared once
        /// a value is written or the scanner panel is closed.
        /// </summary>
        private InputField currentInputFieldForQr;

        /// <summary>
        /// Update drives the scanner only while this is true.
        /// </summary>
        private bool isScannerActive = false;
        /// <summary>
        /// Realtime after which Update calls StartScanner; 0 means no scan start is pending.
        /// </summary>
        private float restartTime;
        #endregion Private variables

        #region Inherited Methods

        protected override void Start()
        {
            // Every button is checked before a listener is added, and InitPopup runs last so that
            // the fields it fills already exist.
            base.Start();

            if (btnOK != null)
            {
                btnOK.onClick.AddListener(OnAssignVariables);
            }

            if (btnScanTournamentServiceUrl != null)
            {
                btnScanTournamentServiceUrl.onClick.AddListener(OnScanTournamentServiceUrl);
            }


            if (btnScanGameLoginUrl != null)
            {
                btnScanGameLoginUrl.onClick.AddListener(OnScanGameLoginUrl);
            }

            if ( btnQuit != null)
            {
                btnQuit.onClick.AddListener(OnQuit);
            }

            if ( btnQuitQR !=null)
            {
                btnQuitQR.onClick.AddListener(OnQuitQR);
            }

            InitPopup();
        }

        private void Update()
        {
            // Reset Tap count
            if (tapCount > 0)
            {
                // Taps 0.2 s apart keep counting; a pause of 0.5 s or more brings the count back
                // to zero, so the five taps must come in one quick run.
                if (Time.realtimeSinceStartup - lastTapTime >= 0.5f)
                {
                    lastTapTime = 0;
                    tapCount = 0;
                }
            }

            if (isScannerActive && mBarcodeScanner != null)
            {
                mBarcodeScanner.Update();

                // Check if the scanner is stopped
                if (restartTime != 0 && restartTime < Time.realtimeSinceStartup)
                {
                    StartScanner();
                    restartTime = 0;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (btnOK != null)
            {
                btnOK.onClick.RemoveListener(OnAssignVariables);
            }

            if (mBarcodeScanner != null)
            {
                // Releasing the scanner here ends its camera use when the popup is destroyed.
                mBarcodeScanner.Destroy();
                mBarcodeScanner = null;
            }

        }
        #endregion Inherited Methods

        #region Internal Methods

        /// <summary>
        /// Show the popup
        /// </summary>
        public override void ShowPopup()
        {
            // Every call counts as one tap, e.g. five calls 0.2 s apart open the popup on the
            // fifth, reset the count and refill each field from the manager's current values.
            tapCount++;
            lastTapTime = Time.realtimeSinceStartup;

            if (tapCount >= activateTapCount)
            {
                tapCount = 0;

                base.ShowPopup();

                ifPlayerID.text = MINITournamentManager.Instance.CurrentPlayerId;
                ifPlayerName.text = MINITournamentManager.Instance.CurrentPlayerName;
                ifTournamentServiceUrl.text = MINITournamentManager.Instance.TournamentServiceUrl;
                ifGameLoginUrl.text = MINITournamentManager.Instance.GameLoginServiceUrl;
                ifOperatorId.text = MINITournamentManager.Instance.CurrentOperatorId;
                toggleDisableBack.isOn = MINITournamentManager.Instance.IsDisableBack;
            }
        }

        public override void HidePopup()
        {
            base.HidePopup();
        }

        public void Init(MINITournamentGameController _sceneController)
        {
            mTournamentController = _sceneController;
        }

        public void Cleanup()
        {

        }
        #endregion

        #region Private Methods

        private void InitPopup()
        {
            //No auth information
            if (!MINITournamentManager.Instance.IsLoggedIn)
            {
                // Calling the base ShowPopup skips the tap count, so a player with no login data
                // sees the popup at once.
                base.ShowPopup();

                ifPlayerID.text = MINITournamentManager.Instance.CurrentPlayerId;
                ifPlayerName.text = MINITournamentManager.Instance.CurrentPlayerName;
                ifTournamentServiceUrl.text = MINITournamentManager.Instance.TournamentServiceUrl;
                ifGameLoginUrl.text = MINITournamentManager.Instance.GameLoginServiceUrl;
                ifOperatorId.text = MINITournamentManager.Instance.CurrentOperatorId;
                toggleDisableBack.isOn = MINITournamentManager.Instance.IsDisableBack;
            }


        }

        /// <summary>
        /// Confirm the login text
        /// </summary>
        private void OnAssignVariables()
        {
            if (string.IsNullOrEmpty(ifPlayerID.text) || string.IsNullOrEmpty(ifPlayerName.text)
                || string.IsNullOrEmpty(ifTournamentServiceUrl.text) || string.IsNullOrEmpty(ifGameLoginUrl.text) || string.IsNullOrEmpty(ifOperatorId.text))
            {
                // With any field empty an error is reported with the DoNothing action and the
                // popup stays open with its input kept.
                MINITournamentManager.mLobbyGameManagerHandler.NotifyConnectionError(-1, "Please fill in all the fields", ValbeTiaGameManager.ErrorAction.DoNothing);
            }
            else
            {
                MINITournamentManager.Instance.AssignEnviromentVariables(ifPlayerID.text, ifPlayerName.text, ifTournamentServiceUrl.text, ifGameLoginUrl.text, ifOperatorId.text, toggleDisableBack.isOn);

                HidePopup();
            }
        }

        private void OnScanTournamentServiceUrl()
        {
            currentInputFieldForQr = ifTournamentServiceUrl;

            ShowScannerUi();
        }
        private void OnScanGameLoginUrl()
        {
            currentInputFieldForQr = ifGameLoginUrl;

            ShowScannerUi();
        }
        /// <summary>
        /// The camera panel is shown on every call, but a scanner is created only once and only on
        /// the mobile display type; elsewhere Update has no scanner to drive.
        /// </summary>
        private void ShowScannerUi()
        {
            isScannerActive = true;
            cgParentCameraTexture.EnableCanvasGroup(true);

            // Create a basic scanner
            if (mBarcodeScanner == null && MINITournamentManager.Instance.CurrentDisplayType==DisplayType.mobile)
            {
                mBarcodeScanner = new Scanner();
                mBarcodeScanner.Camera.Play();

                // Display the camera texture through a RawImage
                mBarcodeScanner.OnReady += (sender, arg) => {
                    // Set Orientation & Texture
                    rawImgCameraTexture.transform.localEulerAngles = mBarcodeScanner.Camera
                        .GetEulerAngles();
                    rawImgCameraTexture.transform.localScale = mBarcodeScanner.Camera
                        .GetScale();
                    rawImgCameraTexture.texture = mBarcodeScanner.Camera.Texture;

                    // Keep Image Aspect Ratio
                    var rect = rawImgCameraTexture.GetComponent<RectTransform>();
                    // Keeps the camera aspect at the current width, e.g. width 600 with a 640x480
                    // camera gives a height of 600 * 480 / 640 = 450.
                    var newHeight = rect.sizeDelta.x * mBarcodeScanner.Camera.Height /
                        mBarcodeScanner.Camera.Width;
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, newHeight);

                    restartTime = Time.realtimeSinceStartup;
                };

                // Track status of the scanner
                mBarcodeScanner.StatusChanged += (sender, arg) => {
                    Debug.Log("Status: " + mBarcodeScanner.Status);
                };
            }
        }

        /// <summary>
        /// Both helpers do nothing when no scanner has been created.
        /// </summary>
        private void StartScanner()
        {
            if (mBarcodeScanner == null)
            {
                return;
            }

            mBarcodeScanner.Scan(OnTextReceived);
        }

        private void StopScanner()
        {
            if (mBarcodeScanner == null)
            {
                return;
            }

            mBarcodeScanner.Stop();
        }

        private void OnTextReceived(string _barCodeType, string _barCodeValue)
        {
            // Scanning stops on every result; an empty value leaves the panel and isScannerActive
            // on, so Update can start the next scan.
            mBarcodeScanner.Stop();

            Debug.Log("Found: " + _barCodeType + " / " + _barCodeValue);

            // Give 1 second break before next scan
            restartTime += Time.realtimeSinceStartup + 1f;

            Handheld.Vibrate();

            if(!string.IsNullOrEmpty(_barCodeValue))
            {
                // The decoded text goes into whichever URL field started the scan, after which the
                // panel closes and scanning stops being driven.
                currentInputFieldForQr.text = _barCodeValue;
                currentInputFieldForQr = null;
                cgParentCameraTexture.EnableCanvasGroup(false);
                isScannerActive = false;
            }
        }
        #endregion Private variables


        private void OnQuit()
        {
            Application.Quit();
        }

        private void OnQuitQR()
        {
            // Closing stops the scanner and clears the target field, so a late result cannot write
            // into a field from an earlier scan.
            StopScanner();
            if (restartTime == 0)
            {
                // Restart scanning on the next Update after the panel is shown again.
                restartTime = Time.realtimeSinceStartup;
            }
            cgParentCameraTexture.EnableCanvasGroup(false);
            isScannerActive = false;
            currentInputFieldForQr = null;
        }
    }
}
