/*
 * Runs a pick-a-ship bonus round. OptionalOne splits the spin manager's bonus amount into up to
 * four positive shares in bonusAddGameBox, followed by zeros. Each accepted ship press takes the
 * next share in order through tempValue, so which ship is pressed changes only the animation, not
 * the amount. A positive share adds to the running total and unlocks presses again; the first zero
 * starts the pulsing alarm background and a chain of self-explosions that ends by starting
 * GetBonusGameRespondServer. In QUALIFIERS mode a press is stored in tempPress and handed to the
 * jackpot flow for ReEnterBonusMode to replay, and ExitBonusMode restores ships, counters and slot
 * data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ValbeTia.Utils;

public class SM_Room03BonusManager : SM_BaseBonusManager, ILanguageManager
{
    int randomOptional;
    int randomOptionalTwo;
    int bonusGameId;
    /// <summary>
    /// Index of the next share in bonusAddGameBox to pay out; advanced on every accepted press and
    /// set back to 0 only in ExitBonusMode.
    /// </summary>
    int tempValue;
    /// <summary>
    /// Ship index stored by a QUALIFIERS-mode press so ReEnterBonusMode can replay it.
    /// </summary>
    int tempPress;
    /// <summary>
    /// Working remainder while OptionalOne splits the bonus amount.
    /// </summary>
    int bonusAddAmount;
    /// <summary>
    /// Shares paid out in press order; OptionalOne leaves the fifth entry 0 in every branch, so the
    /// fifth press at the latest reaches a zero.
    /// </summary>
    public int[] bonusAddGameBox;


    /// <summary>
    /// Set while a press is handled; cleared again only when a positive share is paid, so after a
    /// zero share it blocks presses until ExitBonusMode.
    /// </summary>
    bool shipPressDisable;
    bool inJackpot;
    tk2dUIItem[] bonusShip;
    /// <summary>
    /// Kept so OnDisable removes the very same delegate instances OnEnable added; a freshly built
    /// lambda would not compare equal and the handler would stay subscribed.
    /// </summary>
    System.Action[] shipPressHandlers;

    public GameObject[] shipContent;
    public GameObject[] explodeShipContent;
    public GameObject[] explodeContent;
    public GameObject[] selfExplodeContent;
    public GameObject explosionBackground;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject textBonusTotalWin;
    public GameObject titleDescriptionBonusThree;

    public tk2dSpriteAnimator[] explodeAnimation;
    public tk2dSpriteAnimator[] selfExplodeAnimation;
    LTDescr explosionTween; 

    public AudioClip alertSfx;
    public AudioClip hitSfx;

    void Awake()
    {
        bonusShip = new tk2dUIItem[5];
        bonusAddGameBox = new int[5];

        for (int iLoop = 0; iLoop < shipContent.Length; iLoop++)
        {
            bonusShip[iLoop] = shipContent[iLoop].GetComponent<tk2dUIItem>();
        }

        shipPressHandlers = new System.Action[5];
        for (int iLoop = 0; iLoop < shipPressHandlers.Length; iLoop++)
        {
            // Per-iteration copy so each lambda keeps its own index; capturing iLoop directly
            // would give every handler the final value 5.
            int shipIndex = iLoop;
            shipPressHandlers[iLoop] = () => { ShipPress(shipIndex); };
        }
    }

    void OnEnable()
    {
        bonusShip[0].OnClick += shipPressHandlers[0];
        bonusShip[1].OnClick += shipPressHandlers[1];
        bonusShip[2].OnClick += shipPressHandlers[2];
        bonusShip[3].OnClick += shipPressHandlers[3];
        bonusShip[4].OnClick += shipPressHandlers[4];
    }

    void OnDisable()
    {
        bonusShip[0].OnClick -= shipPressHandlers[0];
        bonusShip[1].OnClick -= shipPressHandlers[1];
        bonusShip[2].OnClick -= shipPressHandlers[2];
        bonusShip[3].OnClick -= shipPressHandlers[3];
        bonusShip[4].OnClick -= shipPressHandlers[4];
    }

    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    /**
    *  Enter bonus mode
    */
    public override IEnumerator EnterBonusMode()
    {

        SM_AudioManager.Instance.EnterBonus();

        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString();

        // Shares are split here only in OPTIONAL mode; otherwise bonusAddGameBox keeps its earlier
        // contents until ReEnterBonusMode runs OptionalOne.
        if (currentMode == Modes.OPTIONAL)
        {
            OptionalOne();

        }

        SwitchToBonusState(true);

        yield return new WaitForSeconds(1f);
        // After the wait, the alarm background is faded to fully transparent almost at once, so it
        // stays hidden until a zero share starts its ping-pong tween.
        LeanTween.alpha(explosionBackground, 0, 0.001f);

        LoadingIndicatorManager.Hide();
    }

    public override void ReEnterBonusMode()
    {
        // Draws a fresh split, then replays the stored ship press; ShipPress re-checks mode and
        // jackpot state, so the replay pays out only when an OPTIONAL press is allowed.
        OptionalOne();
        ShipPress(tempPress);
    }
 
    public override void ExitBonusMode()
  {
        SoundManager.StopSFX();
        // Stops the endless ping-pong fade started by ShowExplosionBackground.
        LeanTween.cancel(explosionBackground);
        SM_AudioManager.Instance.EnterDefault();

        spinManager.inChecking = false;

        SwitchToBonusState(false);

        // Undoes every press: re-enables colliders switched off in ShipPress and swaps the
        // explosion visuals back to intact ships.
        for (int i = 0; i < shipContent.Length; i++)
        {
            shipContent[i].GetComponent<BoxCollider>().enabled = true;
            shipContent[i].SetActive(true);
            explodeShipContent[i].SetActive(false);
            explodeContent[i].SetActive(false);
            selfExplodeContent[i].SetActive(false);
        }

        shipPressDisable = false;
        // Needed because OptionalOne does not reset the payout index.
        tempValue = 0;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
        bonusGameTotalAmount = 0;

        LoadingIndicatorManager.Hide();

        spinManager.slotdata.bonusAmount = 0;
        spinManager.slotdata.totalWin = 0;
        spinManager.ResetDisplay();
        ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoInputDisabled(false);

        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }

    public void OptionalOne()
    {

        bonusAddAmount = spinManager.slotdata.bonusAmount;

        // Integer Range(0, 4) yields 0 to 3, picking how many leading shares to draw; small
        // amounts get fewer shares so that each drawn share can be at least 1.
        int randomOne = UnityEngine.Random.Range(0, 4);
        // Example: an amount of 2 raises the floor to 2, so only a 1 + 1 split or a single share
        // of 2 can be chosen; 1 leaves only a single share; 0 gives 4, which lands in the last
        // branch with 0 first, so the first press ends the round.
        randomOne = Mathf.Max(randomOne, 4 - bonusAddAmount);

        if (randomOne == 0)
        {
            // Each draw is at least 1 and leaves at least 1 for every later share, so no
            // share before the final 0 ends the bonus early.
            bonusAddGameBox[0] = UnityEngine.Random.Range(1, bonusAddAmount - 2);
            bonusAddAmount = bonusAddAmount - bonusAddGameBox[0];

            bonusAddGameBox[1] = UnityEngine.Random.Range(1, bonusAddAmount - 1);
            bonusAddAmount = bonusAddAmount - bonusAddGameBox[1];

            bonusAddGameBox[2] = UnityEngine.Random.Range(1, bonusAddAmount);
            bonusAddAmount = bonusAddAmount - bonusAddGameBox[2];

            // Example with 5: the first draw gives 1 or 2; after 2 the rest is 3, the next two
            // draws must each be 1, and 1 is left here, giving 2, 1, 1, 1, 0.
            bonusAddGameBox[3] = bonusAddAmount;
            bonusAddGameBox[4] = 0;
        }
        else if (randomOne == 1)
        {
            bonusAddGameBox[0] = UnityEngine.Random.Range(1, bonusAddAmount - 1);
            bonusAddAmount = bonusAddAmount - bonusAddGameBox[0];

            bonusAddGameBox[1] = UnityEngine.Random.Range(1, bonusAddAmount);
            bonusAddAmount = bonusAddAmount - bonusAddGameBox[1];

            bonusAddGameBox[2] = bonusAddAmount;
            bonusAddGameBox[3] = 0;
            bonusAddGameBox[4] = 0;
        }
        else if (randomOne == 2)
        {
            bonusAddGameBox[0] = UnityEngine.Random.Range(1, bonusAddAmount);
            bonusAddAmount = bonusAddAmount - bonusAddGameBox[0];

            bonusAddGameBox[1] = bonusAddAmount;
            bonusAddGameBox[2] = 0;
            bonusAddGameBox[3] = 0;
            bonusAddGameBox[4] = 0;
        }
        else
        {
            // The whole amount goes into one share, so the second press reaches a zero.
            bonusAddGameBox[0] = bonusAddAmount;
            bonusAddGameBox[1] = 0;
            bonusAddGameBox[2] = 0;
            bonusAddGameBox[3] = 0;
            bonusAddGameBox[4] = 0;
        }
    }

    void ShipPress(int i)
    {
        // Refreshed on each press so the checks below use the spin manager's current state.
        this.inJackpot = this.spinManager.inJackpot;
        currentMode = spinManager.currentMode;

        if (shipPressDisable == false && currentMode == Modes.OPTIONAL && !inJackpot)
        {

            ShowLoading(false);

            shipPressDisable = true;
            // Disabling this ship's collider keeps the same ship from being picked twice after
            // presses unlock again.
            shipContent[i].GetComponent<BoxCollider>().enabled = false;

            BonusShipSelected(i);


        }
        else if (currentMode == Modes.QUALIFIERS && !inJackpot)
        {
            ShowLoading(true);
            tempPress = i;
            shipPressDisable = false;
            // While this stays set, later presses fail both branches and fall through to the
            // return, so only the stored press is replayed.
            spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());

        }
        else
        {
            return;
        }
    }

    public void BonusShipSelected(int i)
    {
        // Pays out before swapping visuals; the amount comes from tempValue, not from the ship
        // index.
        ShowAddBonusAmount(i);

        shipContent[i].SetActive(false);
        explodeShipContent[i].SetActive(true);
    }

    private void ShowBonusExplodeAnimation(int i)
    {
        SoundManager.PlaySFX(hitSfx);
        explodeContent[i].SetActive(true);
        explodeAnimation[i].Play("ExplodeAnimation");

    }

    private void ShowExplosionBackground()
    {

        SoundManager.PlaySFX(alertSfx, true);
        // The tween is stored in explosionTween and is cancelled in ExitBonusMode.
        explosionTween = LeanTween.alpha(explosionBackground, 1, 0.5f).setLoopPingPong();
        StartCoroutine(ShowSelfExplodeAnimation());

    }

    IEnumerator ShowSelfExplodeAnimation()
    {
        // With n self-explode entries, the server request starts about 2 + 0.3 × n seconds later,
        // e.g. 3.5 seconds for five.
        yield return new WaitForSeconds(2f);

        for (int i = 0; i < selfExplodeContent.Length; i++)
        {
            SoundManager.PlaySFX(hitSfx);
            selfExplodeContent[i].SetActive(true);
            selfExplodeAnimation[i].Play("ExplodeAnimation");

            yield return new WaitForSeconds(0.3f);
        }
        StartCoroutine(GetBonusGameRespondServer());


    }

    private void ShowAddBonusAmount(int i)
    {
        // A zero share ends payouts and leaves presses locked, because shipPressDisable is cleared
        // only in the positive branch.
        if (bonusAddGameBox[tempValue] != 0)
        {
            shipPressDisable = false;
            bonusGameTotalAmount += bonusAddGameBox[tempValue];
            textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);
            ShowBonusExplodeAnimation(i);
        }
        else
        {
            ShowExplosionBackground();
        }


        // Advanced in both branches, so every accepted press moves to the next share.
        tempValue++;
    }

    private void SwitchToBonusState(bool isEnable)
    {
        // One flag drives both sides: the play panel, play background and reels show exactly when
        // the bonus views hide, and the reverse.
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);

        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);

        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

    #region LanguageInterface
    public void ChangeLanguage(LanguageData manager)
    {
        // The title object is optional; without it, language changes are ignored here.
        if (titleDescriptionBonusThree != null)
        {
            titleDescriptionBonusThree.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusThree;
        }
    }
    #endregion
}
