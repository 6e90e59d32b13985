/*
 * Toggles a blur on one reel symbol while its reel is the climax reel. The symbol's state callback
 * drives everything: on Generated it asks the presenter's climax handler about the symbol's reel
 * and fires onClimaxBlurOn, and on ExitSpin or Destroyed it fires onClimaxBlurOff.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

public class ClimaxSymbolBlurHelper : MonoBehaviour {

    #region inspector

    [SerializeField]
    private ReelObjectSymbol symbolObject;
    [SerializeField]
    private ReelByReelReelResultPresentor reelPresenter;
    [SerializeField]
    private UnityEvent onClimaxBlurOn;
    [SerializeField]
    private UnityEvent onClimaxBlurOff;
    #endregion

    /// <summary>
    /// Makes each on event pair with one off event: on fires at most once until ExitSpin or
    /// Destroyed clears it.
    /// </summary>
    private bool climaxBlurOn = false;

    void Awake()
    {
        if (symbolObject == null) symbolObject = GetComponentInParent<ReelObjectSymbol>();
        symbolObject.RegisterCallback(HandleStateChange);
    }

    public void HandleStateChange(ReelObjectSymbol symbolObj, ReelSymbolState state)
    {
        if (state == ReelSymbolState.Generated && !climaxBlurOn)
        {
            // The x component of ResultIndex is used as the reel index.
            int curReelIndex = (int)symbolObj.ResultIndex.x;
            if (IsReelOnClimax(curReelIndex))
            {
                onClimaxBlurOn.Invoke();
                climaxBlurOn = true;
            }
        }
        else if(state == ReelSymbolState.ExitSpin || state == ReelSymbolState.Destroyed)
        {
            if(climaxBlurOn)
            {
                onClimaxBlurOff.Invoke();
                climaxBlurOn = false;
            }
        }
    }

    bool IsReelOnClimax(int reelIndex)
    {
        // True only while a climax is running and it is on this exact reel.
        return (reelPresenter.ReelClimaxHandler.DoingClimax && reelPresenter.ReelClimaxHandler.ClimaxReelIndex == reelIndex);
    }
}
