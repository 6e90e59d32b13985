/*
 * Handles the popup where a player enters a display name to register for a grand tournament and
 * then sees the outcome. OnInit fills in the last stored name and shows the input fields. Confirm
 * stores the name on GrandTournamentGameManager and passes it to the scene controller's
 * DoRegister. ActiveSuccesRespondObj swaps the input fields for the result fields and, on failure,
 * picks which room-state object to show from the manager's ErrorStatusCode. A duplicate-name event
 * clears the input and shows the failure text, and OK hides the panel and hands control back to
 * the controller, so Init must have supplied that controller beforehand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace BriveMex.GrandTournament
{
    public class GrandTournamentRegisterLandingController : PopupPanelBehaviour
    {
        #region Events
        /// <summary>
        /// A non-generic subclass is what lets Unity serialize a UnityEvent carrying a
        /// GrandTournamentData argument and show it in the Inspector.
        /// </summary>
        public class GrandTournamentDataEvent : UnityEvent<GrandTournamentData> { }

        public GrandTournamentDataEvent OnJoinTournament = new GrandTournamentDataEvent();
        #endregion Events
        #region Private Variable
        private GrandTournamentData mData;
        /// <summary>
        /// Set by Init; OnOkBtnClicked and OnConfirmBtnClicked use it without a null check, so Init
        /// has to run before either button is pressed.
        /// </summary>
        private GrandTournamentController mTournamentController;
        private List<GrandTournamentSessionData> currentNormalTournamentSessionList;


        #endregion Private Variable

        #region Inspector Assignment
        [SerializeField]
        private GameObject successRespondObj;
        [SerializeField]
        private GameObject failRespondObj;
        [SerializeField]
        private CanvasGroup cgRegisterPanel;
        [SerializeField]
        private CanvasGroup cgRegisterParent;
        [SerializeField]
        private CanvasGroup cgRespondParent;
        [SerializeField]
        private InputField inputRegister;

        [SerializeField]
        private Button btnConfirmRegister;
        [SerializeField]
        private Button btnOKRegister;


        [SerializeField]
        private Text txtRespond;
        [SerializeField]
        private Text txtFailRespond;
        [SerializeField]
        private Text txtInputField;

        [SerializeField]
        private GraphicRaycaster mGraphicRaycaster;

        [SerializeField]
        private GameObject objRoomFull;

        [SerializeField]
        private GameObject objRoomClose;
        #endregion Inspector Assignment

        #region String
        /// <summary>
        /// Receives the input text on each confirm and is emptied again by Reset.
        /// </summary>
        private string ifDisplayName = string.Empty;
        #endregion String
        #region Inherited Methods

        private void Start()
        {
            // The manager raises this event when the name was rejected as a duplicate;
            // OnRegisterDuplicateName then clears the input and shows the failure text.
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.registerFailDuplicateName, OnRegisterDuplicateName);
            btnConfirmRegister.onClick.AddListener(OnConfirmBtnClicked);
            btnOKRegister.onClick.AddListener(OnOkBtnClicked);
            ActiveFailRespondObject(false);
            // Starts the panel with an empty input, the register fields hidden and no result or
            // room-state object shown.
            Reset();

        }

        private void OnDisable()
        {
            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.registerFailDuplicateName, OnRegisterDuplicateName);
            btnConfirmRegister.onClick.RemoveListener(OnConfirmBtnClicked);
            btnOKRegister.onClick.RemoveListener(OnOkBtnClicked);
        }

        #endregion Inherited Methods

        #region Public Methods

        public void Init(GrandTournamentController _sceneController)
        {
            mTournamentController = _sceneController;
        }

        /// <summary>
        /// Reset all fields for next new session
        /// </summary>
        public void Reset()
        {
            // Every reference here is checked first, so Reset also runs on a panel whose Inspector
            // fields are only partly assigned.
            if (inputRegister != null)
            {
                inputRegister.text = string.Empty;
            }

            if (ifDisplayName != null)
            {
                ifDisplayName = string.Empty;
            }

            if (cgRegisterParent != null)
            {
                // Only the register fields are hidden here; OnInit shows them again through
                // EnableRespondField(false).
                cgRegisterParent.EnableCanvasGroup(false);
            }

            ActiveFailRespondObject(false);
            ResetRespondObject();

            if(objRoomFull != null)
            {
                objRoomFull.SetActive(false);
            }

            if(objRoomClose != null)
            {
                objRoomClose.SetActive(false);
            }
        }

        public void HideRegisterPanel()
        {
            cgRegisterPanel.EnableCanvasGroup(false);
        }
        public override void ShowPopup()
        {
            // The raycaster is switched on after the base call, so the panel takes clicks only
            // while it is shown.
            base.ShowPopup();

            if (mGraphicRaycaster != null)
            {
                mGraphicRaycaster.enabled = true;
            }
        }

        public override void HidePopup()
        {
            // Turning the raycaster off stops the hidden panel from catching clicks meant for UI
            // behind it.
            base.HidePopup();

            if (mGraphicRaycaster != null)
            {
                mGraphicRaycaster.enabled = false;
            }
        }

        public void OnOkBtnClicked()
        {
            // The panel is hidden before the controller is told, so whatever the controller shows
            // next is not covered by it.
            cgRegisterPanel.EnableCanvasGroup(false);
            mTournamentController.OnRegisterOkClick();
        }

        /// <summary>
        /// Always switches to the result fields first; true shows the success object and false
        /// shows the failure object and sets the room-state objects, e.g. false with
        /// ErrorStatusCode 800803 turns on failRespondObj and objRoomFull and turns off
        /// objRoomClose.
        /// </summary>
        public void ActiveSuccesRespondObj(bool isActive = true)
        {
            EnableRespondField();

            successRespondObj.SetActive(isActive);
            failRespondObj.SetActive(!isActive);

            if (!isActive)
            {
                IdentifyErrorCode();
            }
        }

        public void EnableRespondField(bool isEnable = true)
        {
            // The two groups are always set to opposite states, so exactly one of the input area
            // and the result area is enabled; true shows the result area.
            cgRespondParent.EnableCanvasGroup(isEnable);
            cgRegisterParent.EnableCanvasGroup(!isEnable);
        }

        public void ActiveFailRespondObject(bool isActive = true)
        {
            if (txtFailRespond != null)
            {
                txtFailRespond.gameObject.SetActive(isActive);
            }
        }

        public void OnInit()
        {
            // A name already stored on the manager is put back into the input, so coming back to
            // the panel keeps the last name entered.
            if (!string.IsNullOrEmpty(GrandTournamentGameManager.Instance.RegisterDisplayName))
            {
                inputRegister.text = GrandTournamentGameManager.Instance.RegisterDisplayName;
            }

            cgRegisterPanel.EnableCanvasGroup(true);
            EnableRespondField(false);
        }

        #endregion Public Methods

        #region OnListeners

        private void OnRegisterDuplicateName()
        {
            // Only the input and the failure text change; the result area stays as it was.
            inputRegister.text = string.Empty;
            ActiveFailRespondObject(true);
        }

        private void OnConfirmBtnClicked()
        {

            // An empty input only logs a warning and sends nothing; a non-empty name is stored on
            // the manager first, so OnInit can refill it later, and then sent to DoRegister.
            ifDisplayName = inputRegister.text;

            if (!string.IsNullOrEmpty(ifDisplayName))
            {
                GrandTournamentGameManager.Instance.RegisterDisplayName = ifDisplayName;
                mTournamentController.DoRegister(ifDisplayName);
            }
            else
            {
                Debug.LogWarning("Type something laaa");
            }

        }

        #endregion OnListeners

        #region Private Methods

        private void IdentifyErrorCode()
        {
            // Every branch sets both objects, so a state left over from an earlier failure is
            // always overwritten; any code other than 800803 takes the same path as 800805,
            // turning objRoomClose on and objRoomFull off.
            switch (GrandTournamentGameManager.Instance.ErrorStatusCode)
            {
                case 800803:
                    if(objRoomFull != null)
                    {
                        objRoomFull.SetActive(true);
                    }

                    if(objRoomClose != null)
                    {
                        objRoomClose.SetActive(false);
                    }
                    break;
                case 800805:
                    if(objRoomClose != null)
                    {
                        objRoomClose.SetActive(true);
                    }

                    if(objRoomFull != null)
                    {
                        objRoomFull.SetActive(false);
                    }
                    break;
                default:
                    if (objRoomClose != null)
                    {
                        objRoomClose.SetActive(true);
                    }

                    if (objRoomFull != null)
                    {
                        objRoomFull.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Called from Reset so that neither result object is still showing when a new session
        /// begins.
        /// </summary>
        private void ResetRespondObject()
        {
            if (successRespondObj != null)
            {
                successRespondObj.SetActive(false);
            }

            if (failRespondObj != null)
            {
                failRespondObj.SetActive(false);
            }
        }
        #endregion Private Methods

    }
}
