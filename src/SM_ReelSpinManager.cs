// Project class (was missing): the root wrapper of the spin manager that the older rooms' scenes and bonus games name (as SM_DropDownSpinManager wraps DropDownSpinManager).
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

public class SM_ReelSpinManager : ValbeTia.SlotMachine.ReelSpinManager
{
    static SM_ReelSpinManager instance;

    [Tooltip("The room's bonus game: a spin that wins the bonus opens it; its end hands back to CheckNextMove")]
    public SM_BaseBonusManager bonusGame;

    /// <summary>
    /// Lazily finds the first SM_ReelSpinManager in the scene and caches it.
    /// </summary>
    public static SM_ReelSpinManager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(SM_ReelSpinManager)) as SM_ReelSpinManager;
            return instance;
        }
    }

    protected override IEnumerator EnterBonusGameEffect()
    {
        if (bonusGame == null)
        {
            yield return StartCoroutine(base.EnterBonusGameEffect());
            yield break;
        }

        SlotMachineEvent.DoInputDisabled(true);
        GetReelSymbolsDoAnimation(ReelAnimation.Bonus);
        yield return new WaitForSeconds(BonusTimeDelay());
        SM_PlayControllerManager.Show(false);
        AutoSpinStopFunction();
        enterBonusMode = true;
        Debug.Log("bonus is active!");
        bonusGame.gameObject.SetActive(true);
        StartCoroutine(bonusGame.EnterBonusMode());
    }

    /// <summary>
    /// The bonus game calls this when it is over: the spin flow goes back to the base game.
    /// </summary>
    public override IEnumerator CheckNextMove(bool callFromLogin = false)
    {
        if (enterBonusMode && bonusGame != null)
        {
            ExitBonusMode();
            yield break;
        }

        yield return StartCoroutine(base.CheckNextMove(callFromLogin));
    }
}
