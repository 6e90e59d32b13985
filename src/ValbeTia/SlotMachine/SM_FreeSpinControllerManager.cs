/*
 * Drives the free-spin info panel, which shows bet value, line bet, lines, total bet, the last
 * spin's win, the running total win and the spins left, and localizes its title labels. On enable
 * it subscribes to SlotMachineEvent display updates, count changes, wins and mode changes, and
 * wires the panel's button to SpinManager.StartFreeSpinInfo. A change from MAIN to FREE mode
 * resets the running total and fills the panel from slotdata. Each display update then adds
 * slotdata.totalWin to that total and copies it back into slotdata. A lazily resolved static
 * Instance falls back to a FreeSpinControllerManager_Disabled on a new GameObject when the scene
 * has none. Several virtual hooks are empty here for subclasses to fill.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /**
     * SM_FreeSpinControllerManager
     * 
     * Handle Free Spin Info Display and Featuring Of SlotMachine
     * 
     * All the registed as hander of SlotMachineEvent delegate.
     * 
     */
    public class SM_FreeSpinControllerManager : PanelController, ILanguageManager {

        public GameObject freeSpinPressButton;

        // **************  Display Varible ********************

        public GameObject textFreeSpinBetValue;
        public GameObject textFreeSpinTotalLines;
        public GameObject textFreeSpinLineBet;
        public GameObject textFreeSpinTotalBet;

        public GameObject textFreeSpinWin;
        public GameObject textFreeSpinTotalWin;

        public GameObject textFreeSpinLeft;

        public GameObject titleWin;
        public GameObject titleTotalWin;
        public GameObject titleStartFreeSpins;
        public GameObject titleFreeSpinsLeft;
        public GameObject titleBetValue;
        public GameObject titleLine;
        public GameObject titleLineBet;
        public GameObject titleTotalBet;

        // ********** Spin Button *********
        protected tk2dUIItem slotMachineFreeSpinButton;

        // ********* Data *********

        public long freeSpinsTotalCoinsWin = 0;

        protected SpinManager spinManager;

        private static SM_FreeSpinControllerManager instance;

        /// <summary>
        /// Unity's overloaded bool test treats a destroyed object as missing, so a destroyed
        /// instance is looked up again. If the lookup finds nothing, a replacement is created on a
        /// new GameObject and cached, and later calls return it without searching again.
        /// </summary>
        public static SM_FreeSpinControllerManager Instance {
            get {
                if (!instance) {

                  instance = FindObjectOfType<SM_FreeSpinControllerManager>();

                    if (!instance) {
                        Debug.LogWarning("Actual object not found, We created a Disabled version of the instance FreeSpinController, that does nothing");
                        GameObject gameObj = new GameObject();
                        instance = gameObj.AddComponent<FreeSpinControllerManager_Disabled>();
                        gameObj.name = "--Temp:Replacement-FreeSpinCtlMgr";                        
                    }
                }
                return instance;
            }
        }

        [SerializeField]
        private Multiplier multiplier;
        /// <summary>
        /// Local Y of the panel, captured in Awake before any movement. V2 tweens back to it when
        /// the panel is hidden.
        /// </summary>
        protected float defaultPositionY;

        /// <summary>
        /// spinManager is resolved here because OnEnable, which Unity runs after Awake, subscribes
        /// to its StartFreeSpinInfo. freeSpinPressButton must carry a tk2dUIItem.
        /// </summary>
        protected override void Awake() {
            base.Awake();

            this.defaultPositionY = this.gameObject.transform.localPosition.y;

            slotMachineFreeSpinButton = freeSpinPressButton.GetComponent<tk2dUIItem>();
            spinManager = FindObjectOfType<SpinManager>();

        }

        protected virtual void Start() {
            LanguageManager.Register(this);
        }

        protected virtual void OnEnable() {

            // Each subscription here has a matching removal in OnDisable. Method-group delegates
            // compare equal, so -= detaches the same handlers.
            slotMachineFreeSpinButton.OnClick += spinManager.StartFreeSpinInfo;

            SlotMachineEvent.UpdateFreeSpinDisplay += FreeSpinInfoIntergration;
            SlotMachineEvent.OnFreeSpinCountChanged += FreeSpinRemaining;

            // register winning event for coin win..
            SlotMachineEvent.OnWinningEvent += HandlingWinEvent;
            SlotMachineEvent.OnGameModeChange += HandleModeChanged;

        }

        protected virtual void OnDisable() {

            slotMachineFreeSpinButton.OnClick -= spinManager.StartFreeSpinInfo;

            SlotMachineEvent.UpdateFreeSpinDisplay -= FreeSpinInfoIntergration;
            SlotMachineEvent.OnFreeSpinCountChanged -= FreeSpinRemaining;

            // unregister winning event
            SlotMachineEvent.OnWinningEvent -= HandlingWinEvent;
            SlotMachineEvent.OnGameModeChange -= HandleModeChanged;
        }

        /// <summary>
        /// Reads the field through Instance, so with no controller in the scene it returns the
        /// replacement's multiplier.
        /// </summary>
        public static Multiplier GetMultiplier() {
          return Instance.multiplier;
        }

        /// <summary>
        /// Only the MAIN to FREE change resets the running total. Every other transition, including
        /// FREE back to MAIN, leaves it as it was.
        /// </summary>
        void HandleModeChanged(SlotMachineCore.GameMode from, SlotMachineCore.GameMode to) {
            if ((from == SlotMachineCore.GameMode.MAIN) && (to == SlotMachineCore.GameMode.FREE)) {
                // This is where the running total is zeroed, just before the panel is refilled.
                freeSpinsTotalCoinsWin = 0;
                FreeSpinStartInfoIntergration();
            }
        }

        protected void FreeSpinStartInfoIntergration() {

            int betValue = spinManager.slotdata.betValue;
            int lineBet = spinManager.slotdata.lineBet;
            int totalLines = spinManager.slotdata.totalLines;
            // Int product. For example, 20 lines × line bet 5 × bet value 10 gives a total bet of
            // 1000.
            int totalBet = totalLines * lineBet * betValue;
            int freeSpinLeft = spinManager.slotdata.FreeSpinRemains;

            // The pattern groups thousands and always shows at least one digit, so 1000 becomes
            // "1,000" and 0 becomes "0". The separator follows the current culture.
            textFreeSpinBetValue.GetComponent<EasyFontTextMesh>().Text = betValue.ToString("###,###,###,##0");
            // Shown without grouping here. FreeSpinInfoIntergration formats the line bet with
            // grouping.
            textFreeSpinLineBet.GetComponent<EasyFontTextMesh>().Text = lineBet.ToString();
            textFreeSpinTotalLines.GetComponent<EasyFontTextMesh>().Text = totalLines.ToString();
            textFreeSpinTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = "0";
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";

            // Goes through the virtual FreeSpinRemaining so an override also applies at the start
            // of free spins.
            FreeSpinRemaining(freeSpinLeft);
        }

        /// <summary>
        /// Ignores the data argument and reads spinManager.slotdata. Each call adds that spin's
        /// totalWin, so wins of 100, 0 and 250 give a running total of 350. A second call for the
        /// same spin adds the win again.
        /// </summary>
        protected virtual void FreeSpinInfoIntergration(SlotData data) {

            int betValue = spinManager.slotdata.betValue;
            int lineBet = spinManager.slotdata.lineBet;
            int totalLines = spinManager.slotdata.totalLines;
            long totalWin = spinManager.slotdata.totalWin;
            int totalBet = totalLines * lineBet * betValue;

            textFreeSpinBetValue.GetComponent<EasyFontTextMesh>().Text = betValue.ToString("###,###,###,##0");
            textFreeSpinLineBet.GetComponent<EasyFontTextMesh>().Text = lineBet.ToString("###,###,###,##0");
            textFreeSpinTotalLines.GetComponent<EasyFontTextMesh>().Text = totalLines.ToString();
            textFreeSpinTotalBet.GetComponent<EasyFontTextMesh>().Text = totalBet.ToString("###,###,###,##0");
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = totalWin.ToString("###,###,###,##0");

            // Adds this spin's win to the running free-spin total and mirrors it into slotdata;
            // the field is reset only when free spins start (SpinManager.EnterFreeSpinMode).
            freeSpinsTotalCoinsWin += totalWin;
            spinManager.slotdata.freeSpinsTotalCoinsWin = freeSpinsTotalCoinsWin;
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Forwards every win event to UpdateCoinWin, which is empty in this class.
        /// </summary>
        void HandlingWinEvent(SlotData data) {
            UpdateCoinWin();
        }

        protected virtual void UpdateCoinWin() {
        }

        public virtual void CancelCoinLoopTween() {

        }

        /// <summary>
        /// Clears only the last-spin win label. The running total and its label stay as they are.
        /// </summary>
        public virtual void CleanFreeSpinCoinWin() {
          textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = "0";
        }

        protected virtual void FreeSpinRemaining(int remainingFreeSpin) {
            textFreeSpinLeft.GetComponent<EasyFontTextMesh>().Text = remainingFreeSpin.ToString();
        }

        public virtual void FreeSpinButton(bool boolean) {
            freeSpinPressButton.SetActive(boolean);
        }

        public virtual void ShowSpinButton(bool boolean) {
        }

        /// <summary>
        /// Sets the world position to (0, 0, 0) when showing and (0, -3, 0) when hiding, and
        /// refills the labels from slotdata in both cases.
        /// </summary>
        public override void ShowPanel(bool boolean) {
            SetCurrentActivePanelController(this, boolean);
            gameObject.transform.position = new Vector3(0, (boolean) ? 0f : -3f, 0);
            FreeSpinStartInfoIntergration();
        }

        /// <summary>
        /// Acts only while the free-spin button is active and enabled and no big win is showing. It
        /// presses the button with a fresh touch and then simulates the click, which runs the same
        /// OnClick handlers.
        /// </summary>
        public override void SpaceBarTrigger() {

            if (slotMachineFreeSpinButton.isActiveAndEnabled && !spinManager.inBigWin) {
                slotMachineFreeSpinButton.Press(new tk2dUITouch());
                slotMachineFreeSpinButton.SimulateClick();
            }
        }

        public virtual void EnableStopSpinBtn() {

        }

        public virtual void DisableStopSpinBtn() {

        }

        public virtual void ShowStopBtn(bool show) {

        }

        /// <summary>
        /// Each title label is optional: a null one is skipped and the others are still set.
        /// </summary>
        public virtual void ChangeLanguage(LanguageData manager) {


         if(titleWin != null) {
            titleWin.GetComponent<EasyFontTextMesh>().Text = manager.titleWin;
         }

         if(titleTotalWin != null) {
           titleTotalWin.GetComponent<EasyFontTextMesh>().Text = manager.titleTotalWin;
         }

         if(titleStartFreeSpins != null) {
           titleStartFreeSpins.GetComponent<EasyFontTextMesh>().Text = manager.titleStartFreeSpins;
         }

         if(titleFreeSpinsLeft != null) {
           titleFreeSpinsLeft.GetComponent<EasyFontTextMesh>().Text = manager.titleFreeSpinLeft;
         }

         if(titleBetValue != null) {
           titleBetValue.GetComponent<EasyFontTextMesh>().Text = manager.titleBetValue;
         }

         if(titleLine != null) {
           titleLine.GetComponent<EasyFontTextMesh>().Text = manager.titleLine;
         }

         if(titleLineBet != null) {
           titleLineBet.GetComponent<EasyFontTextMesh>().Text = manager.titleLineBet;
         }

         if(titleTotalBet != null) {
           titleTotalBet.GetComponent<EasyFontTextMesh>().Text = manager.titleTotalBet;
         }


        }

    }
}
