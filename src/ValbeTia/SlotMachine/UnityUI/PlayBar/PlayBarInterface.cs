/*
 * Wraps a play bar's spin buttons, bet text and bet-info panel behind simple calls that the slot
 * machine's flow can use. Awake routes the start and stop button clicks to private handlers, which
 * invoke whatever callbacks a subclass registered through SetCallbacks; a click before
 * registration does nothing. Button swapping, win-amount display and panel message states are
 * forwarded to the serialized components. Interactability for every control goes through
 * SetComponentInteractable, which can also toggle raycast targets. Subclasses supply the extra
 * controls that SetAllInteractableEnable toggles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PlayBar
{
    public abstract class PlayBarInterface : MonoBehaviour
    {
        /// <summary>
        /// When true, SetComponentInteractable also copies the interactable flag onto the
        /// component's Graphic raycastTarget, so a disabled control stops catching pointer
        /// raycasts.
        /// </summary>
        [SerializeField]
        private bool bindRaycastWithInteractable;
        [SerializeField]
        private Button startSpinButton;
        [SerializeField]
        private Button stopSpinButton;
        [SerializeField]
        private Text betAmountText;
        [SerializeField]
        private BetInfoPanel betInfoPanel;

        private Action startSpinButtonClickedCallback;
        private Action stopSpinButtonClickedCallback;

        /// <summary>
        /// Set through SetLockStopButtonActivation; while it is true, ActivateStopSpinButton leaves
        /// both buttons as they are.
        /// </summary>
        private bool lockStopButtonActivation;

        public Button StartSpinButton { get { return startSpinButton; } }
        public Button StopSpinButton { get { return stopSpinButton; } }

        protected virtual void Awake()
        {
            startSpinButton.onClick.AddListener(OnStartSpinButtonClicked);
            stopSpinButton.onClick.AddListener(OnStopSpinButtonClicked);
        }

        /// <summary>
        /// The win-amount callback goes straight to the bet-info panel and is not stored here;
        /// calling this again replaces both click callbacks.
        /// </summary>
        protected void SetCallbacks(Action startSpinButtonClickedCallback, Action stopSpinButtonClickedCallback, Action winAmountPresentCompletedCallback){
            this.startSpinButtonClickedCallback = startSpinButtonClickedCallback;
            this.stopSpinButtonClickedCallback = stopSpinButtonClickedCallback;
            betInfoPanel.RegisterCallbacks(winAmountPresentCompletedCallback);
        }

        public void SetStartSpinButtonEnable(bool enable){
            SetComponentInteractable(startSpinButton, enable);
        }

        public void SetStopSpinButtonEnable(bool enable)
        {
            SetComponentInteractable(stopSpinButton, enable);
        }

        public void ActivateStopSpinButton()
        {
            // Only the stop activation checks the lock; ActiveStartSpinButton always swaps back.
            if (lockStopButtonActivation){ return; }

            StartSpinButton.gameObject.SetActive(false);
            StopSpinButton.gameObject.SetActive(true);
        }

        public void ActiveStartSpinButton()
        {
            StartSpinButton.gameObject.SetActive(true);
            StopSpinButton.gameObject.SetActive(false);
        }

        public void SetWinAmountText(long amount, float presentDuration)
        {
            betInfoPanel.ShowWinAmount((int)amount, presentDuration);
        }

        public void ResetWinAmountText()
        {
            betInfoPanel.ResetWinAmount();
        }

        public void SetBetAmountText(long amount){
            // The trailing 0 keeps zero shown as "0" and the # groups insert separators, so
            // 1234567 becomes "1,234,567"; the separator character comes from the current culture.
            betAmountText.text = amount.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Despite the name, this reports whether the panel's win amount is still sliding.
        /// </summary>
        public bool IsBetAmountTextSliding()
        {
            return betInfoPanel.IsWinAmountSliding();
        }

        /// <summary>
        /// Likewise this checks the panel's win amount text, not betAmountText.
        /// </summary>
        public bool IsBetAmountTextEmpty()
        {
            return betInfoPanel.IsWinAmountTextEmpty();
        }

        public void ShowBetInfoIdleMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.Idle);
        }

        public void ShowBetInfoPanelPreSpinMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.PreSpin);
        }

        public void ShowBetInfoWinRemark()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.WinBet);
        }

        public void ShowBetInfoWinLine(int winLineIndex, int winLineAmount)
        {
            // The index arrives zero-based and is shown one-based, so win line index 0 is
            // displayed as "1".
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.ShowWinLine, (winLineIndex+1).ToString(), winLineAmount.ToString());
        }

        public void ShowBetInfoGameOverMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.NotWinBet);
        }

        public void ShowBetInfoEventWinMessage()
        {
            betInfoPanel.TriggerMessageState(BetInfoPanel.Situation.EventWin);
        }

        public virtual void SetAllInteractableEnable(bool enable, Selectable[] exceptions = null)
        {
            // Exceptions are matched by reference, and a control listed there keeps its current
            // state.
            var interactComponents = GetAllInteractableComponents();

            for (int i = 0; i < interactComponents.Length; ++i){
                bool skip = false;
                if (exceptions != null ){
                    for (int j = 0; j < exceptions.Length; ++j){
                        if (interactComponents[i] == exceptions[j]){
                            skip = true;
                            break;
                        }
                    }
                }

                if (!skip){
                    SetComponentInteractable(interactComponents[i], enable);
                }
            }

            // The spin buttons are set after the loop whatever the exceptions say, so listing them
            // as exceptions does not shield them.
            SetComponentInteractable(startSpinButton, enable);
            SetComponentInteractable(stopSpinButton, enable);
        }

        public void UpdateBetInfoPanelWinAmountPresentDuration(float duration){
            betInfoPanel.UpdateWinAmountPresentationDuration(duration);
        }

        public void SkipBetInfoWinAmountPresentation(){
            betInfoPanel.SkipWinAmountPresentation();
        }

        public void SetLockStopButtonActivation(bool isLock){
            this.lockStopButtonActivation = isLock;
        }

        // unity component events processing

        private void OnStartSpinButtonClicked()
        {
            if (startSpinButtonClickedCallback != null){
                startSpinButtonClickedCallback();
            }
        }

        private void OnStopSpinButtonClicked()
        {
            if (stopSpinButtonClickedCallback != null)
            {
                stopSpinButtonClickedCallback();
            }
        }

        public void SetComponentInteractable(Selectable component, bool interactable)
        {
            // A null component is ignored, so unassigned entries in the arrays are skipped.
            if (component == null){ return; }

            component.interactable = interactable;

            if (bindRaycastWithInteractable && component.GetComponent<Graphic>() != null){
                component.GetComponent<Graphic>().raycastTarget = interactable;
            }
        }

        protected abstract Selectable[] GetAllInteractableComponents();
    }
}
