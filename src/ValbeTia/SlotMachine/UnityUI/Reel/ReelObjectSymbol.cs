/*
 * Base for any symbol on a reel: holds its id, grid indexes and current state, and announces each
 * state change. Setup must run before states take effect, because TriggerState ignores calls until
 * then. Each change updates the previous and current state, can be swallowed once by a pending
 * block, adjusts the canvas sorting, fires a named event and the registered callbacks, and finally
 * calls OnTriggerState for subclasses. OnDisable reports the symbol through onDisableCallback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelObjectSymbol : MonoBehaviour
    {
        /// <summary>
        /// A one-shot filter holding the single state that the next matching TriggerState call
        /// should swallow.
        /// </summary>
        public class BlockStateProperties
        {
            public ReelSymbolState targetState;

            public BlockStateProperties(ReelSymbolState targetState)
            {
                this.targetState = targetState;
            }

            public bool IsState(ReelSymbolState targetState)
            {
                return this.targetState == targetState;
            }
        }

        [SerializeField] private bool useCanvas = true;
        [SerializeField] private int id;
        [SerializeField] private int highlightSortingOrder = 2;
        [SerializeField] private GenericUnityEventTriggerHandler stateEventHandler;
        /// <summary>
        /// resultIndex is fixed at Setup. locationIndex starts as the foreground index and is later
        /// moved by SetForegroundIndex or SetBackgroundIndex.
        /// </summary>
        private Vector2 resultIndex;
        private Vector2 locationIndex;

        public System.Action<ReelObjectSymbol> onDisableCallback;

        public int Id
        {
            get
            {
                return id;
            }
        }

        public int HighlightSortingOrder
        {
            get
            {
                return highlightSortingOrder;
            }
        }

        public Vector2 ResultIndex
        {
            get
            {
                return resultIndex;
            }
        }

        public Vector2 LocationIndex
        {
            get
            {
                return locationIndex;
            }
        }

        public bool IsForeground
        {
            get
            {
                return isForeground;
            }
        }

        private ReelSymbolState currentState;
        private ReelSymbolState previousState;

        private bool idInited;
        private bool setuped;

        /// <summary>
        /// Only the first call sets the id. Later calls are ignored, although an id serialized in
        /// the inspector is kept until that first call.
        /// </summary>
        public void InitId(int id)
        {
            if (idInited)
            {
                return;
            }

            this.id = id;
            idInited = true;
        }

        /// <summary>
        /// Ensures a Canvas with overrideSorting off when useCanvas is set, stores the indexes and
        /// lets the subclass prepare. It then passes through Generated before settling in
        /// defaultState, so listeners see both.
        /// </summary>
        public void Setup(ReelSymbolState defaultState, Vector2 foregroundIndex, Vector2 resultIndex, bool isForeground)
        {
            if (useCanvas)
            {
                canvas = gameObject.GetComponent<Canvas>();

                if (canvas == null)
                {
                    canvas = gameObject.AddComponent<Canvas>();
                }

                canvas.overrideSorting = false;
            }

            setuped = true;
            this.locationIndex = foregroundIndex;
            this.isForeground = isForeground;

            this.resultIndex = resultIndex;

            OnSetup();

            TriggerState(ReelSymbolState.Generated);
            TriggerState(defaultState);
        }

        public void SetForegroundIndex(Vector2 foregroundIndex)
        {
            locationIndex = foregroundIndex;
        }

        public void SetBackgroundIndex(int reelIndex)
        {
            // Marks the symbol as off the foreground grid: x keeps the reel index and y is
            // negative infinity.
            locationIndex = new Vector2(reelIndex, float.NegativeInfinity);
        }

        private Action<ReelObjectSymbol, ReelSymbolState> triggerStateCallback;
        
        /// <summary>
        /// Callbacks are multicast: each registration adds one more call, and an equal delegate
        /// registered twice runs twice.
        /// </summary>
        public void RegisterCallback (Action<ReelObjectSymbol, ReelSymbolState> triggerStateCallback) {
            this.triggerStateCallback += triggerStateCallback;
        }
        
        public void UnRegisterCallback (Action<ReelObjectSymbol, ReelSymbolState> triggerStateCallback) {
            this.triggerStateCallback -= triggerStateCallback;
        }

        /// <summary>
        /// TriggerState overwrites previousState, so repeated calls toggle. Example: Idle then
        /// Highlight, one call returns to Idle, and a second call goes back to Highlight. No extra
        /// key is passed.
        /// </summary>
        public void BackToPreviousState()
        {
            TriggerState(previousState, string.Empty);
        }

        private bool isForeground;
        private Canvas canvas;
        
        private BlockStateProperties blockStateProperties;

        public bool IsHighProfileState()
        {
            if (currentState == ReelSymbolState.Activate ||
                currentState == ReelSymbolState.Highlight ||
                currentState == ReelSymbolState.OnReveal ||
                currentState == ReelSymbolState.PreColossal ||
                currentState == ReelSymbolState.RevealOnCrucialReel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The state is recorded before the block check, so a swallowed change still updates
        /// current and previous state. It only skips the sorting, event, callback and subclass
        /// work.
        /// </summary>
        public void TriggerState(ReelSymbolState state, string extraKey = "")
        {
            if (!setuped)
            {
                return;
            }

            previousState = currentState;
            currentState = state;
            
            if (blockStateProperties != null && blockStateProperties.IsState (state)) {
                blockStateProperties = null;
                return;
            }

            // Highlight, Activate and RevealOnCrucialReel lift the symbol to
            // highlightSortingOrder. Dormant and Idle release it. Any other state leaves the
            // sorting as it was.
            if (useCanvas)
            {
                if (currentState == ReelSymbolState.Highlight ||
                currentState == ReelSymbolState.Activate ||
                currentState == ReelSymbolState.RevealOnCrucialReel)
                {
                    canvas.overrideSorting = true;
                    canvas.sortingOrder = highlightSortingOrder;
                }
                else if (currentState == ReelSymbolState.Dormant ||
                    currentState == ReelSymbolState.Idle)
                {
                    canvas.overrideSorting = false;
                }
            }
            
            if (stateEventHandler != null)
            {
                // The event key is the state name, plus an underscore and the extra key when one
                // is given. Example: Highlight with "Wild" fires "Highlight_Wild".
                stateEventHandler.TriggerEvent(state.ToString() + (extraKey != string.Empty ? "_" + extraKey : string.Empty));
            }
            if (this.triggerStateCallback != null) {
                triggerStateCallback.Invoke (this, state);
            }

            OnTriggerState(state, extraKey);
        }
        
        /// <summary>
        /// Checks only the plain state-name key, not keys with an extra-key suffix.
        /// </summary>
        public bool HasStateAction (ReelSymbolState targetState) {
            if (stateEventHandler == null) {
                return false;
            }
            return stateEventHandler.HasKey (targetState.ToString());
        }
        
        /// <summary>
        /// Only one block is pending at a time: a new call replaces it. The block is cleared by the
        /// next change to that state, and changes to other states leave it pending.
        /// </summary>
        public void TriggerBlockState (ReelSymbolState targetState) {
            blockStateProperties = new BlockStateProperties (targetState);
        }
        
        public void FireEvent (string key) {
            if (stateEventHandler != null) {
                stateEventHandler.TriggerEvent (key);
            }
        }

        void OnDisable()
        {
            if (onDisableCallback != null)
            {
                onDisableCallback.Invoke(this);
            }
        }
		
        protected virtual void OnTriggerState(ReelSymbolState state, string extraKey)
        {

        }

        protected virtual void OnSetup()
        {

        }

        public ReelSymbolState GetSymbolState()
        {
            return currentState;
        }
    }
}
