/*
 * Runs a three-page pick-a-box bonus in which each page reveals one part of the bonus amount while
 * a counter tweens up to a running total. calculateScore splits spinManager.slotdata.bonusAmount
 * into a multiplier and two parts; page 1 reveals one part, page 2 the other, and page 3 the
 * multiplier, while the counter ends on the full amount. A pick runs a chain of tween callbacks:
 * grow, shrink, burst, score with the fighting animation, then advance currentPage, which on
 * reaching 4 waits three seconds and starts GetBonusGameRespondServer. Only the page-one handler
 * checks mode and jackpot state, and in QUALIFIERS mode it stores the box for ReEnterBonusMode to
 * replay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using TMPro;
using ValbeTia.Utils;

public class SM_Room04BonusManager : SM_BaseBonusManager, ILanguageManager {
    public GameObject bonusMode;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusModeBackground;
    public GameObject txtTotalAmt;
    public GameObject light01;
    public GameObject light02;
    public GameObject fighting;

    public GameObject bonusContentView01;
    public GameObject bonusContentView02;
    public GameObject bonusContentView03;

    public GameObject[] bonusBoxes01;
    public GameObject[] bonusBoxes02;
    public GameObject[] bonusBoxes03;
    public GameObject[] bonusBoxBurst;
    public GameObject[] bonusValues;

    public GameObject titleDescriptionBonusFour;
    /// <summary>
    /// 1 to 3 for the visible page; 4 ends the picks and starts the delayed server call.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Box index 0 to 2 on the current page; it also selects the burst and value objects, which all
    /// pages share.
    /// </summary>
    private int currentBoxChosen;
    private int tempPress;
    private GameObject temp;
    /// <summary>
    /// Each page accepts one pick; reset sets all three flags back to true.
    /// </summary>
    bool isPage01Enable;
    bool isPage02Enable;
    bool isPage03Enable;
    /// <summary>
    /// Set by a page-one pick and cleared in showResult; pages two and three do not check it.
    /// </summary>
    bool pressDisable;
    private int totalWinAmt;
    /// <summary>
    /// [0] is the multiplier, [1] and [2] the two parts; see calculateScore.
    /// </summary>
    private int[] _arrScores;
    /// <summary>
    /// Last value shown on the counter, so each page's tween starts where the previous one stopped.
    /// </summary>
    private float currentValue;

    public AudioClip revealSfx01;
    public AudioClip revealSfx02;
    public AudioClip revealSfx03;
    public AudioClip punch01;
    public AudioClip punchEnd;

    private tk2dSpriteAnimator bonusBoxSpriteAnimator;

    void Awake()
    {
        bonusBoxSpriteAnimator = fighting.GetComponent<tk2dSpriteAnimator>();
    }

    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    void OnEnable()
    {
        // Boxes are wired by index 0 to 2 on all three pages; currentIndex is a per-iteration copy
        // so each lambda keeps its own index.
        for (int iLoop = 0; iLoop <= 2; iLoop++)
        {
            int currentIndex = iLoop;

            bonusBoxes01[currentIndex].GetComponent<tk2dUIItem>().OnClick += () =>
            {
                boxPressedOnPage01(currentIndex);
            };

            bonusBoxes02[currentIndex].GetComponent<tk2dUIItem>().OnClick += () =>
            {
                boxPressedOnPage02(currentIndex);
            };

            bonusBoxes03[currentIndex].GetComponent<tk2dUIItem>().OnClick += () =>
            {
                boxPressedOnPage03(currentIndex);
            };
        }

        for (int iLoop = 0; iLoop < bonusValues.Length; iLoop++)
        {
            GameObject bonusValue = bonusValues[iLoop].gameObject;
            bonusValue.SetActive(false);
        }

    }

    private void switchPage()
    {
        switch (currentPage)
        {
            case 1: //Show first page
                bonusContentView01.SetActive(true);
                bonusContentView02.SetActive(false);
                bonusContentView03.SetActive(false);
                break;
            case 2: //Show second page
                bonusContentView01.SetActive(false);
                bonusContentView02.SetActive(true);
                bonusContentView03.SetActive(false);
                break;
            case 3: //Show third page
                bonusContentView01.SetActive(false);
                bonusContentView02.SetActive(false);
                bonusContentView03.SetActive(true);
                break;
            case 4: //Close preview and update server
                // Page 4 has no view; reaching it ends the picks.
                StartCoroutine(UpdateServerEndBonusGame());
                break;
            default:
                break;
        }
    }

    private void boxPressedOnPage01(int boxNo)
    {
        bool inJackpot = this.spinManager.inJackpot;
        currentMode = spinManager.currentMode;

        // ShowLoading(true) runs for any press that passes the lock, page and jackpot checks;
        // ShowLoading(false) follows only in OPTIONAL mode, so in QUALIFIERS the true call is the
        // last one made here.
        if (pressDisable == false && (isPage01Enable) && !inJackpot)
        {
            ShowLoading(true);
        }
        if (pressDisable == false && (isPage01Enable) && currentMode == Modes.OPTIONAL && !inJackpot)
        {
            ShowLoading(false);
            pressDisable = true;
            isPage01Enable = false;

            currentBoxChosen = boxNo;

            // Starts the reveal chain: grow to 1.5× over 0.3 s, then ScaleDown, BurstEffect and
            // showResult through completion callbacks.
            LeanTween.scale(bonusBoxes01[boxNo], new Vector3(1.5f, 1.5f, 1.5f), 0.3f).setOnComplete(ScaleDown);
        }
        else if (currentMode == Modes.QUALIFIERS && !inJackpot)
        {
            pressDisable = false;
            tempPress = boxNo;
            spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());

        }
    }

    private void boxPressedOnPage02(int boxNo)
    {
        // Only the page flag is checked here, not mode, jackpot state or pressDisable.
        if (isPage02Enable)
        {
            isPage02Enable = false;
            currentBoxChosen = boxNo;

            LeanTween.scale(bonusBoxes02[boxNo], new Vector3(1.5f, 1.5f, 1.5f), 0.3f).setOnComplete(ScaleDown);
        }
    }

    private void boxPressedOnPage03(int boxNo)
    {
        if (isPage03Enable)
        {
            isPage03Enable = false;
            currentBoxChosen = boxNo;

            LeanTween.scale(bonusBoxes03[boxNo], new Vector3(1.5f, 1.5f, 1.5f), 0.3f).setOnComplete(ScaleDown);
        }
    }

    private void ScaleDown()
    {
        SoundManager.PlaySFX(revealSfx01);

        // Shrinking the picked box to zero also keeps it hidden until reset restores scale 1.
        switch (currentPage)
        {
            case 1:
                LeanTween.scale(bonusBoxes01[currentBoxChosen], new Vector3(0f, 0f, 0f), 0.3f).setOnComplete(BurstEffect);
                break;
            case 2:
                LeanTween.scale(bonusBoxes02[currentBoxChosen], new Vector3(0f, 0f, 0f), 0.3f).setOnComplete(BurstEffect);
                break;
            case 3:
                LeanTween.scale(bonusBoxes03[currentBoxChosen], new Vector3(0f, 0f, 0f), 0.3f).setOnComplete(BurstEffect);
                break;
            default:
                break;
        }

    }

    private void BurstEffect()
    {
        GameObject burst = bonusBoxBurst[currentBoxChosen];
        burst.SetActive(true);
        tk2dSpriteAnimator amimator = burst.GetComponent<tk2dSpriteAnimator>();
        amimator.Play("burst-animate");

        StartCoroutine(showResult());
    }

    private IEnumerator showResult()
    {
        // The half-second delay lets the burst play before the score replaces it.
        yield return new WaitForSeconds(0.5f);
        showScore();
        hideBurst();
        pressDisable = false;
    }

    private void hideBurst()
    { 
        for (int iLoop = 0; iLoop < 3; iLoop++)
        {
            bonusBoxBurst[iLoop].SetActive(false);
        }
    }
 

    private void showScore()
    {
        showFighting();
        // Counts from the value on screen to this page's cumulative target over 3 seconds;
        // completion drives the page advance.
        LeanTween.value(txtTotalAmt, UpdateBonusValue, currentValue, (float)getAmout(), 3).setOnComplete(animateHideFighting);
        // The index is 3 minus the page, so pages 1 and 2 show parts [2] and [1], and page 3 shows
        // the multiplier with an X prefix.
        if (currentPage == 3)
        {
            bonusValues[currentBoxChosen].GetComponent<EasyFontTextMesh>().Text = "X " + this._arrScores[(3 - currentPage)].ToString();
        }
        else
        {
            bonusValues[currentBoxChosen].GetComponent<EasyFontTextMesh>().Text = _arrScores[(3 - currentPage)].ToString();
        }
        
        bonusValues[currentBoxChosen].SetActive(true);
    }

    private void hideScore()
    {   
        for (int iLoop = 0; iLoop < 3; iLoop++)
        {
            bonusValues[iLoop].SetActive(false);
        }
    }

    private void showFighting()
    {
        SoundManager.PlaySFX(punch01, true);

        light01.SetActive(true);
        light02.SetActive(true);
        fighting.SetActive(true);

        updateFighting();
    }

    private void updateFighting()
    {
        bonusBoxSpriteAnimator.Play("fighting");
    }

    private void animateHideFighting()
    {
        SoundManager.StopSFX();

        // On the last page the fighter stays visible to play its ending; earlier pages hide it
        // before the next pick.
        if (currentPage == 3)
        {
            bonusBoxSpriteAnimator.Play("ending");
            SoundManager.PlaySFX(punchEnd);
        }
        else
        {
            light01.SetActive(false);
            light02.SetActive(false);
            fighting.SetActive(false);
        }
        afterHideFighting();
    }

    private void afterHideFighting()
    {
        // Advancing only after the counter tween completes keeps the next page from appearing
        // mid-count.
        currentPage += 1;
        switchPage();
        // Value objects are shared across pages, so they are hidden after the switch.
        hideScore();

    }

    private void calculateScore()
    {
        totalWinAmt = this.spinManager.slotdata.bonusAmount;

        Debug.Log(totalWinAmt);
        int num = 2;
        int num2;
        // Multiplier choice: 3 when the amount divides by 3, otherwise 2 or 4 at random when it
        // divides by 4, otherwise 2.
        if (totalWinAmt % 3 == 0)
        {
            num = 3;
        }
        else if (totalWinAmt % 4 == 0 && totalWinAmt % 2 == 0)
        {
            num = UnityEngine.Random.Range(1, 3) * 2;
        }
        else if (totalWinAmt % 4 == 0)
        {
            num = 4;
        }
        else
        {
            num = 2;
        }

        // Integer division drops any remainder, but page 3 targets totalWinAmt itself, so the
        // counter still ends on the full amount; e.g. 25 gives multiplier 2 and 12 here, and the
        // counter ends on 25.
        num2 = (totalWinAmt / num);
        // A divisor from 3 to 6 splits num2 into a smaller part [1] and the rest [2]. Example: 24
        // gives multiplier 3 and num2 8; with divisor 4 the parts are 2 and 6, so the counter goes
        // 0, 6, 8, then 24.
        int num3 = UnityEngine.Random.Range(3, 7);
        this._arrScores = null;
        this._arrScores = new int[3];
        this._arrScores[0] = num;
        this._arrScores[1] = num2 / num3;
        this._arrScores[2] = num2 - this._arrScores[1];

    }

    private void UpdateBonusValue(float amt)
    {
        // Truncates the tween's float to a whole number for display and keeps that as the next
        // starting value.
        long amtLong = (long)amt;
        txtTotalAmt.GetComponent<EasyFontTextMesh>().Text = amtLong.ToString(AMOUNT_FORMAT);
        currentValue = amtLong;
    }

    private int getAmout()
    {
        // Targets are cumulative: the page-2 sum equals num2, and page 3 or later returns the full
        // amount.
        if (currentPage == 1)
        {
            return _arrScores[2];
        }
        else if (currentPage == 2)
        {
            return _arrScores[1] + _arrScores[2];
        }

        return totalWinAmt;
    }

    /**
     *  Enter bonus mode
     */
    public override IEnumerator EnterBonusMode()
    {

        SM_AudioManager.Instance.EnterBonus();
        SM_AudioManager.Instance.EnterBonus();



        initData();

        SM_PlayControllerManager.Instance.ShowPanel(false);
        SwitchToBonusState(true);

        yield return new WaitForSeconds(1f);

        LoadingIndicatorManager.Hide();

        // Page state, counter and box scales from the previous round are restored here, not in
        // ExitBonusMode, and the split is drawn right after.
        reset();
        calculateScore();

        yield return null;
    }

    private void initData()
    {
        currentMode = spinManager.currentMode;
    }

    public override void ReEnterBonusMode()
    {
        // Draws a new split, then replays the stored press through the page-one handler, which
        // re-checks mode and jackpot state.
        calculateScore();
        boxPressedOnPage01(tempPress);

    }

    public override void ExitBonusMode()
    {
        SwitchToBonusState(false);

        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        spinManager.ResetDisplay();
        SM_AudioManager.Instance.EnterDefault();
        ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoInputDisabled(false);
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }

    private void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);

        playModeBackground.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
        reelsContent.SetActive(!isEnable);
        spinManager.inChecking = false;
    }

    IEnumerator UpdateServerEndBonusGame()
    {
        // The wait begins after the page-3 counter tween has completed, leaving the ending
        // animation on screen before GetBonusGameRespondServer starts.
        yield return new WaitForSeconds(3f);
        StartCoroutine(GetBonusGameRespondServer());
    }

    private void reset()
    {
        light01.SetActive(false);
        light02.SetActive(false);
        fighting.SetActive(false);

        isPage01Enable = true;
        isPage02Enable = true;
        isPage03Enable = true;

        currentPage = 1;
        switchPage();

        currentValue = 0;
        txtTotalAmt.GetComponent<EasyFontTextMesh>().Text = currentValue.ToString(AMOUNT_FORMAT);

        for (int iLoop = 0; iLoop <= 2; iLoop++)
        {
            int currentIndex = iLoop;

            // Picked boxes were shrunk to zero; restoring scale 1 makes every box visible again.
            bonusBoxes01[currentIndex].transform.localScale = new Vector3(1f, 1f, 1f);
            bonusBoxes02[currentIndex].transform.localScale = new Vector3(1f, 1f, 1f);
            bonusBoxes03[currentIndex].transform.localScale = new Vector3(1f, 1f, 1f);
        }

    }

    #region LanguageInterface
    public void ChangeLanguage(LanguageData manager)
    {
        // The title object is optional; without it, language changes are ignored here.
        if (titleDescriptionBonusFour != null)
        {
            titleDescriptionBonusFour.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusFour;
        }
    }
    #endregion
}
