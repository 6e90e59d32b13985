/*
 * Runs a one-pick rune bonus. The first accepted press on any box plays that box's rune animation
 * and sets every value sprite to a medal tier chosen from the bonus-to-bet ratio. Three seconds
 * later it calls GetBonusGameRespondServer. isBonusSelected blocks further picks until
 * EnterBonusMode clears it, and in jackpot mode a press is stored in tempPress and replayed by
 * ReEnterBonusMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

public class SM_Room06BonusManager : SM_BaseBonusManager, ILanguageManager
{
    public GameObject bonusMode;
    public GameObject[] bonusBoxes;
    public GameObject[] bonusValues;

    private bool isBonusSelected;
    private const string runeHigh = "medal03";
    private const string runeMedium = "medal02";
    private const string runeLow = "medal01";
    private const string rune = "runeMV0001";
    /// <summary>
    /// The bonus-to-bet ratio that counts as the top of the medal scale.
    /// </summary>
    private const int betMaxMultiplier = 300;
    public GameObject titleDescriptionBonusSix;

    int tempPress;

    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    /// <summary>
    /// Clears the pick flag and shows the bonus view, then hides the loading indicator after one
    /// second.
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();
        SM_PlayControllerManager.Instance.ShowPanel(false);
        isBonusSelected = false;
        SwitchToBonusState(true);
        yield return new WaitForSeconds(1);
        LoadingIndicatorManager.Hide();
        yield return null;
    }
    public override void ReEnterBonusMode()
    {
        BoxPress(tempPress);
    }
    public override void ExitBonusMode()
    {
        SM_AudioManager.Instance.EnterDefault();
        SwitchToBonusState(false);
        reset();
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }

    /// <summary>
    /// Turns every box back to the plain rune sprite for the next bonus.
    /// </summary>
    void reset()
    {
        foreach (GameObject go in bonusBoxes)
        {
            go.GetComponent<tk2dSprite>().SetSprite(rune);
        }

        LoadingIndicatorManager.Hide();
    }

    void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        bonusMode.SetActive(isEnable);
        spinManager.inChecking = false;
    }

    void OnEnable()
    {
        for (int i = 0; i < bonusBoxes.Length; i++)
        {
            // Copy of i so each handler keeps its own box index; a lambda capturing the shared
            // loop variable would see its final value.
            int currentIndex = i;
            tk2dUIItem tkb = bonusBoxes[i].GetComponent<tk2dUIItem>();
            tkb.OnClick += () => BoxPress(currentIndex);
        }
    }
    void BoxPress(int boxNumber)
    {
        bool jackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        if (!isBonusSelected && !jackpot)
        {
            ShowLoading(true);
        }
        if (!isBonusSelected && currentMode == ValbeTia.SlotMachine.SlotMachineCore.GameMode.NORMAL && !jackpot)
        {
            ShowLoading(false);
            isBonusSelected = true;
            Debug.Log("current number press is: " + boxNumber);
            tk2dSpriteAnimator anim = bonusBoxes[boxNumber].GetComponent<tk2dSpriteAnimator>();
            Debug.Log("sprite animator: " + anim);
            anim.Play("Rune-Animate");
            DisplayWinningResultForBox(boxNumber);
            StartCoroutine(UpdateServerEndBonusGame());
            SM_AudioManager.Instance.CoinSfx();
        }
        else if (currentMode == ValbeTia.SlotMachine.SlotMachineCore.GameMode.JACKPOT && !jackpot)
        {
            // The press is kept for ReEnterBonusMode, and isBonusSelected stays false so the
            // replay is accepted.
            tempPress = boxNumber;
            isBonusSelected = false;
            this.spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
        }
    }
    IEnumerator UpdateServerEndBonusGame()
    {
        LoadingIndicatorManager.Hide();
        yield return new WaitForSeconds(3);
        StartCoroutine(GetBonusGameRespondServer(0f));
        LoadingIndicatorManager.Hide();
    }
    /// <summary>
    /// Every entry in bonusValues gets the same medal sprite.
    /// </summary>
    void DisplayWinningResultForBox(int boxNum)
    {
        Debug.Log("Display result");
        foreach (GameObject go in bonusValues)
        {
            go.GetComponent<tk2dSprite>().SetSprite(getMedalType());
        }
    }

    /// <summary>
    /// Example: a bonus of 45000 on a bet of 150 gives ratio 300, and 300 / 300 = 1.0 gives high.
    /// Ratio 150 gives 0.5, medium, and ratio 90 gives 0.3, low. The bounds are strict, so exactly
    /// 0.6 is medium and exactly 0.4 is low.
    /// </summary>
    string getMedalType()
    {
        float bonusRate = spinManager.slotdata.bonusAmount / spinManager.slotdata.totalBet;
        float bonusRateRight = bonusRate / betMaxMultiplier;

        Debug.Log("aaaa" + bonusRateRight);

        if (bonusRateRight > 0.6)
        {
            return runeHigh;
        }
        else if (bonusRateRight > 0.4)
        {
            return runeMedium;
        }

        return runeLow;
    }

    #region Calls by localize.

    /// <summary>
    /// Sets the title text from the language data when the title is assigned.
    /// </summary>
    public void ChangeLanguage(LanguageData manager)
    {
        if (titleDescriptionBonusSix != null)
        {
            titleDescriptionBonusSix.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusSix;
        }
    }

    #endregion
}
