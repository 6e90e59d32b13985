/*
 * Runs a pick-a-grass bonus game. Entering shuffles five prize slots, picks a round count from the
 * number of bonus logos, and splits the bonus amount from slot data into five prize steps, adding
 * an extra-chance entry and a next-stage entry to the list. Each press on one of eight grass tiles
 * plays a spray and then reveals the next entry of characterArray in order, whichever tile was
 * pressed. That entry adds a prize, runs a multiplier, starts a new round or ends the game.
 * inPressing blocks presses while a reveal and its animation run, and grassPressDisable blocks
 * them once the game ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.UIComponent;
using ValbeTia.SlotMachine.ResponseClass;
using ValbeTia.Utils;

/// <summary>
/// Values 0-4 in characterArray pick a prize from devidedBonusArray, 5 is the extra-chance
/// multiplier, 6 starts the next round and 7 only picks the end sprite. characterSprite and
/// bottomCharacter are indexed by these values, and bonusSfx by 0-5.
/// </summary>
public class SM_Room05BonusManager : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Multiplier picked from 2 to 6 when an extra chance is revealed.
    /// </summary>
    private int multiplyRange; //multiply range;        
    private long multilpyBonusAmount; //multiply bonus amount;        
    /// <summary>
    /// Copy of spinManager.totalBonusCount, the number of bonus logos that decides the round count.
    /// </summary>
    private int bonusWin;
    private int totalRepeat; //total repeat for bonus needed.
    private int totalRepeatLeft; //total repeat left, we need it to check how many is left for the bonus
    private int totalRepeatAction; //total repeat that done.
    private int bonusNumber; //bonus number to count for array
    private long bonusAmount; // bonus amount
    private long bonusAmountLeft; //bonus amount left
    /// <summary>
    /// Prizes add to this total, a shown multiplier replaces it, and EndBonusStage sets it to the
    /// full bonus amount.
    /// </summary>
    private long totalShowBonusAmount; //total amount to show the user in bonus.
    private int devidedBonusAmount; //bonus amount left divided by the repeat count.
    private int devidedBonusAmountLeft; //a fifteenth of the divided amount, the step for the bonus array.
    /// <summary>
    /// Five prize steps, rebuilt by DevideBonus each round and indexed by characterArray values
    /// 0-4.
    /// </summary>
    private int[] devidedBonusArray = new int[5]; //integer array for bonus amount to show to the user
    private int tempPress; //to recover last one time when in the jackpot mode the user pressed.
    private bool grassPressDisable; //to check to disable all the press
    /// <summary>
    /// Set when a reveal starts and cleared only after that reveal's result has been shown, so
    /// presses in between are ignored.
    /// </summary>
    private bool inPressing; //to check that it is currently in pressing.
    private GameObject tweenCharacter;

    public GameObject[] normalGrass; //normal grass array;
    public GameObject[] wetGrass; //wet grass array;
    public GameObject bonusWait; //waiting for the bonus;
    public GameObject[] bottomCharacter; // bottom character selection;
    public GameObject multiplyWinContent; //multiply winning content;
    public GameObject[] bonusFeaturesType; //bonus features image type
    public GameObject textBonusTotalWin; //bonus total wining that went the bottom;
    public GameObject textNormalAmount; //normal amount to pop out.

    GameObject textMultiplyArray; //it is to store the multiple of XAmount. do Not disturb.
    GameObject textMultiplyAmount; //show the multiply amount.

    /// <summary>
    /// Reveal order for one round: the shuffled values 0-4, plus 5 and 6 inserted by
    /// InsertFeaturesArray, giving seven entries while some bonus amount is still owed.
    /// </summary>
    private List<int>
        characterArray =
            new List<int>()
                {
                0,
                1,
                2,
                3,
                4
                }; //integer array to randomize the bonus

    private string[] characterSprite = new string[]
                                        {
                                       "spreadCharacter01",
                                       "spreadCharacter02",
                                       "spreadCharacter03",
                                       "spreadCharacter04",
                                       "spreadCharacter05",
                                       "spreadCharacter06",
                                       "spreadCharacter07",
                                       "spreadCharacter08"
                                        }; //character sprite name for room 5 bonus character sprite.
    public GameObject titleDescriptionBonusFive;
    public GameObject titleBonusFiveTypeOne;
    public GameObject titleBonusFiveTypeTwo;

    public GameObject fadeBackground; //fadeBackground for showing the spray.
    public GameObject playModeBackground; //play mode background
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;

    public tk2dUIItem[] normalGrassItem; //all the features of the title to select for the bonus
    tk2dSprite tempSprite; //temporary sprite for showing the spinning character.

    public tk2dSpriteAnimator waterAnimation; //animation that splash from left to right of the screen
    public AudioClip bonusBustedSfx;
    public AudioClip[] bonusSfx;
    public AudioClip bonusSpraySfx;
    public AudioClip bonusMultiplySfx;

    /// <summary>
    /// Binds the eight grass items to fixed indices 0-7, which then select normalGrass, wetGrass
    /// and the value kept in tempPress.
    /// </summary>
    void OnEnable()
    {
        normalGrassItem[0].OnClick += () => ShowWaterSplashAnimation(0);
        normalGrassItem[1].OnClick += () => ShowWaterSplashAnimation(1);
        normalGrassItem[2].OnClick += () => ShowWaterSplashAnimation(2);
        normalGrassItem[3].OnClick += () => ShowWaterSplashAnimation(3);
        normalGrassItem[4].OnClick += () => ShowWaterSplashAnimation(4);
        normalGrassItem[5].OnClick += () => ShowWaterSplashAnimation(5);
        normalGrassItem[6].OnClick += () => ShowWaterSplashAnimation(6);
        normalGrassItem[7].OnClick += () => ShowWaterSplashAnimation(7);
    }
    /// <summary>
    /// Sets up a fresh round and shows the bonus screen, then hides the loading indicator after one
    /// second.
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        // RandomizeArray must run before CheckRepeat, because CheckRepeat ends in DevideBonus,
        // which inserts the special entries into the freshly shuffled list; in the other order the
        // shuffle would rebuild the list and drop them.
        RandomizeArray();
        CheckRepeat();
        SM_AudioManager.Instance.EnterBonus();
        currentMode = spinManager.currentMode;
        // Shows the base class's bonusGameTotalAmount before any prize is revealed.
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString();
        SwitchToBonusState(true);
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
    }
    /// <summary>
    /// Replays the press that jackpot mode intercepted and stored in tempPress.
    /// </summary>
    public override void ReEnterBonusMode()
    {
        ShowWaterSplashAnimation(tempPress);
    }
    /// <summary>
    /// Clears every counter and tile, zeros the slot data totals, re-enables input and asks the
    /// reel spin manager for the next move.
    /// </summary>
    public override void ExitBonusMode()
    {
        SM_AudioManager.Instance.EnterDefault();
        ResetAllInfo();
        SwitchToBonusState(false);
        LoadingIndicatorManager.Hide();
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }
    public override void Start()
    {
        // spinManager is looked up here, before base.Start runs.
        spinManager = FindObjectOfType<SpinManager>();
        base.Start();
        LanguageManager.Register(this);
    }
    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so three logos give 2 or 3 rounds,
    /// four give 3 or 4, five give 4 to 6, and any other count falls back to 2 or 3.
    /// </summary>
    void CheckRepeat()
    {
        this.bonusWin = spinManager.totalBonusCount;
        //three logo will need to repeat 2,4 times.
        if (bonusWin == 3)
        {
            totalRepeat = Random.Range(2, 4);

        }
        //four logo will need to repeat 3,5 times.
        else if (bonusWin == 4)
        {
            totalRepeat = Random.Range(3, 5);
        }
        //five logo will need to repeat 4,7 times.
        else if (bonusWin == 5)
        {
            totalRepeat = Random.Range(4, 7);
        }
        else
        {
            totalRepeat = Random.Range(2, 4);
        }
        DevideBonus();
    }
    /// <summary>
    /// Splits what is still owed into one round's share and five prize steps. Example: bonusAmount
    /// 9000, nothing shown yet, totalRepeat 3 gives a share of 3000 and a step of 3000 / 15 = 200,
    /// so prizes 200, 400, 600, 800, 1000. When nothing is left, the prizes keep their old values
    /// and no special entries are inserted.
    /// </summary>
    void DevideBonus()
    {
        bonusAmount = spinManager.slotdata.bonusAmount; //it shall return the bonus amount that added together.
        bonusAmountLeft = bonusAmount - totalShowBonusAmount;
        if (bonusAmountLeft != 0)
        {
            // ShowbonusAmount reads this to detect the last round. With totalRepeat 3 it is 3,
            // then 2 after one NextBonusStage.
            totalRepeatLeft = totalRepeat - totalRepeatAction;
            devidedBonusAmount = (int)bonusAmountLeft / totalRepeat;
            devidedBonusAmountLeft = devidedBonusAmount / 15;

            for (int i = 0; i < 5; i++)
            {
                devidedBonusArray[i] = devidedBonusAmountLeft * (1 + i);
            }
            InsertFeaturesArray();
        }
    }
    /// <summary>
    /// Inserts the extra chance (5) at index 3 or 4, then the next-stage entry (6) at index 3, 4 or
    /// 5 of the six-entry list, so neither can be among the first three reveals.
    /// </summary>
    void InsertFeaturesArray()
    {
        int tempArray = Random.Range(3, 5);
        characterArray.Insert(tempArray, 5);

        int tempArray2 = Random.Range(3, 6);
        characterArray.Insert(tempArray2, 6);
    }
    /// <summary>
    /// Shuffles values 0-4 in place by swapping each position with a random one at or after it.
    /// Rebuilding the list also drops any 5 or 6 left from the previous round.
    /// </summary>
    void RandomizeArray()
    {
        characterArray = new List<int>()
        {
            0,
            1,
            2,
            3,
            4
        };
        for (int i = 0; i < characterArray.Count; i++)
        {
            int temp = characterArray[i];
            int randomIndex = Random.Range(i, characterArray.Count);
            characterArray[i] = characterArray[randomIndex];
            characterArray[randomIndex] = temp;
        }
    }
    /// <summary>
    /// In normal mode, with no reveal running and the game not ended, starts the spray and the
    /// reveal. In jackpot mode it stores the press and starts the jackpot request instead.
    /// </summary>
    void ShowWaterSplashAnimation(int characterNumber)
    {
        bool jackpot = this.spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        if (!inPressing && !jackpot)
        {
            // The loading indicator is shown first and hidden again at once if the next branch
            // accepts the press.
            ShowLoading(true);
        }
        if (!inPressing && !grassPressDisable && currentMode == ValbeTia.SlotMachine.SlotMachineCore.GameMode.NORMAL && !jackpot)
        {
            ShowLoading(false);
            inPressing = true;
            waterAnimation.Play();
            SoundManager.PlaySFX(bonusSpraySfx);
            StartCoroutine(ShowbonusAmount(characterNumber));
        }
        else if (currentMode == ValbeTia.SlotMachine.SlotMachineCore.GameMode.JACKPOT && !jackpot)
        {
            // inJackpot is set before the request, so further presses match neither branch while
            // it stays set.
            inPressing = false;
            tempPress = characterNumber;
            this.spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());

        }
    }
    /// <summary>
    /// After a one-second spray and a one-second wait sign, reveals the entry at bonusNumber and
    /// applies its effect, then turns the pressed tile wet and shows that entry's character.
    /// </summary>
    IEnumerator ShowbonusAmount(int characterNumber)
    {
        yield return new WaitForSeconds(1);
        bonusWait.SetActive(true);
        yield return new WaitForSeconds(1);
        bonusWait.SetActive(false);
        int tempCharacterArray = characterArray[bonusNumber];
        // A prize step is added to the shown total. If that passes bonusAmount the game ends;
        // otherwise the prize pops up and the next press may go ahead.
        if (tempCharacterArray < 5)
        {
            totalShowBonusAmount = totalShowBonusAmount + devidedBonusArray[tempCharacterArray];
            if (totalShowBonusAmount > bonusAmount)
            {
                StartCoroutine(EndBonusStage());
            }
            else
            {
                ShowWinningBonus(devidedBonusArray[tempCharacterArray]);
                bonusNumber = bonusNumber + 1;
                inPressing = false;
            }
        }
        else if (tempCharacterArray == 5)
        {
            //before click to extra chance, check if the rest of the charcter is got extra chance or end game.
            if (totalRepeatLeft == 1)
            {
                // 7 only picks the end sprite and greys the eighth bottom character; it never
                // indexes devidedBonusArray.
                tempCharacterArray = 7;
                StartCoroutine(EndBonusStage());
            }
            else
            {
                // Example: shown total 2000 and multiplier 4 give 8000. With bonusAmount 9000 the
                // multiplier is shown; with 7000 it is skipped, and the following entry is
                // revealed in its place on the same press.
                multiplyRange = Random.Range(2, 7);
                multilpyBonusAmount = totalShowBonusAmount * multiplyRange;
                if (multilpyBonusAmount < bonusAmount) //if the multiply amount is a lot of then total amount then will skip to next round. 
                {
                    // inPressing stays set here; HideMultiplyWinningBonus clears it once the
                    // count-up ends.
                    ShowMultiplyWinningBonus(multiplyRange);
                    bonusNumber++;
                }
                else
                {
                    bonusNumber++; //remove the extra chance.
                    // The extra chance sits at index 5 at most in a seven-entry list, so the
                    // following entry always exists.
                    tempCharacterArray = characterArray[bonusNumber];
                    Debug.Log(tempCharacterArray);
                    if (tempCharacterArray < 5) //else if the next number is normal number then skip this chances.
                    {
                        totalShowBonusAmount = totalShowBonusAmount + devidedBonusArray[tempCharacterArray];
                        ShowWinningBonus(devidedBonusArray[tempCharacterArray]);
                        bonusNumber = bonusNumber + 1;
                        inPressing = false;
                    }
                    else if (tempCharacterArray == 6) //if the next bonus is also another bonus then go to next stage
                    {
                        StartCoroutine(NextBonusStage());
                    }
                    else if (tempCharacterArray == 5) //if the next is extra chance>>>>breaking all the giant if to end.
                    {
                        tempCharacterArray = 7;
                        StartCoroutine(EndBonusStage());
                    }
                }
            }
        }
        else if (tempCharacterArray == 6)
        {
            // In the last round, a next-stage entry ends the game instead.
            if (totalRepeatLeft == 1)
            {
                tempCharacterArray = 7;
                StartCoroutine(EndBonusStage());
            }
            else
            {
                StartCoroutine(NextBonusStage());
            }
        }

        // These steps run for every outcome, including a started round restart or end. Both
        // coroutines yield before use, so tempSprite is already set when EndBonusStage reads it.
        normalGrass[characterNumber].SetActive(false);
        wetGrass[characterNumber].SetActive(true);
        tempSprite = wetGrass[characterNumber].transform.Find("spreadCharacter").GetComponent<tk2dSprite>();
        tempSprite.SetSprite(characterSprite[tempCharacterArray]);
        tweenCharacter = wetGrass[characterNumber].transform.Find("spreadCharacter").gameObject;
        LeanTween.scaleY(tweenCharacter, 1, 0.2f).setEase(LeanTweenType.easeSpring);
        // Greys the bottom character matching the revealed value, so each bottomCharacter index
        // stands for one possible entry.
        BottomCharacterSelection(tempCharacterArray);
        // bonusSfx[5] is played by NextBonusStage, so only prize reveals play their own sound
        // here.
        if (tempCharacterArray < 5)
        {
            SoundManager.PlaySFX(bonusSfx[tempCharacterArray]);
        }
    }

    void BottomCharacterSelection(int CharacterArray)
    {
        tk2dSprite tempSprite;
        tempSprite = bottomCharacter[CharacterArray].GetComponent<tk2dSprite>();
        tempSprite.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }
    /// <summary>
    /// Starts another round. After a sound and a two-second banner, it counts the finished round,
    /// restarts reveals at the first entry and resets all eight tiles and bottom characters. It
    /// then reshuffles and re-splits what is still owed before allowing presses again.
    /// </summary>
    IEnumerator NextBonusStage()
    {
        SoundManager.PlaySFX(bonusSfx[5]);
        yield return new WaitForSeconds(1.5f);
        bonusFeaturesType[1].SetActive(true);
        yield return new WaitForSeconds(2);
        totalRepeatAction++;
        bonusNumber = 0;
        for (int i = 0; i < 8; i++)
        {
            normalGrass[i].SetActive(true);
            wetGrass[i].SetActive(false);
            tweenCharacter = wetGrass[i].transform.Find("spreadCharacter").gameObject;
            LeanTween.scaleY(tweenCharacter, 0, 0.01f);
            tk2dSprite tempSprite;
            tempSprite = bottomCharacter[i].GetComponent<tk2dSprite>();
            tempSprite.color = new Color(1, 1, 1, 1);
        }
        // Same order as in EnterBonusMode: shuffle first, so DevideBonus inserts the special
        // entries into the new list.
        RandomizeArray();
        DevideBonus();
        bonusFeaturesType[1].SetActive(false);
        inPressing = false;
    }
    /// <summary>
    /// Blocks further presses, jumps the shown total to the full bonus amount and shows the end
    /// banner. It then swaps the last revealed character to the end sprite and calls
    /// GetBonusGameRespondServer with no delay.
    /// </summary>
    IEnumerator EndBonusStage()
    {
        grassPressDisable = true;
        SoundManager.PlaySFX(bonusBustedSfx);
        totalShowBonusAmount = spinManager.slotdata.bonusAmount;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString(AMOUNT_FORMAT);
        yield return new WaitForSeconds(1f);
        bonusFeaturesType[0].SetActive(true);
        yield return new WaitForSeconds(2);
        tempSprite.SetSprite(characterSprite[7]);
        StartCoroutine(GetBonusGameRespondServer(0f));
    }
    IEnumerator WaitTheBonus()
    {
        bonusWait.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        bonusWait.SetActive(false);
    }
    /// <summary>
    /// Pops up the prize text, then after one second shrinks it and moves it down over 0.3 seconds;
    /// HideWinningBonus runs when the move completes.
    /// </summary>
    void ShowWinningBonus(int WinningAmount)
    {
        textNormalAmount.SetActive(true);
        textNormalAmount.GetComponent<EasyFontTextMesh>().Text = WinningAmount.ToString();
        LeanTween.scale(textNormalAmount, new Vector3(0f, 0f, 0f), 0.3f).setDelay(1f);
        LeanTween.moveY(textNormalAmount, -0.5f, 0.3f).setDelay(1f).setOnComplete(HideWinningBonus);
    }
    /// <summary>
    /// Restores scale and position almost at once so the next pop-up starts from full size, then
    /// shows the updated running total.
    /// </summary>
    void HideWinningBonus()
    {
        textNormalAmount.SetActive(false);
        LeanTween.scale(textNormalAmount, new Vector3(1f, 1f, 1f), 0.01f);
        LeanTween.moveY(textNormalAmount, 0f, 0.01f);
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString(AMOUNT_FORMAT);
    }
    /// <summary>
    /// Counts the shown amount up from the running total to the multiplied amount over three
    /// seconds, then shrinks the panel. The running total itself changes only in
    /// HideMultiplyWinningBonus.
    /// </summary>
    void ShowMultiplyWinningBonus(int multiplyArray)
    {
        SoundManager.PlaySFX(bonusMultiplySfx);
        multiplyWinContent.SetActive(true);
        textMultiplyArray = multiplyWinContent.transform.Find("TextMultiplyArray").gameObject;
        textMultiplyAmount = multiplyWinContent.transform.Find("TextMultiplyAmount").gameObject;
        textMultiplyArray.GetComponent<EasyFontTextMesh>().Text = ("X" + multiplyArray.ToString());
        textMultiplyAmount.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString();
        LeanTween.value(multiplyWinContent, IncreaseBonusAmount, totalShowBonusAmount, multilpyBonusAmount, 3f);
        LeanTween.scale(multiplyWinContent, new Vector3(0f, 0f, 0f), 0.3f).setDelay(3f);
        LeanTween.moveY(multiplyWinContent, -0.5f, 0.3f).setDelay(3f).setOnComplete(HideMultiplyWinningBonus);
    }
    void IncreaseBonusAmount(float value)
    {
        textMultiplyAmount.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
    }
    void HideMultiplyWinningBonus()
    {
        multiplyWinContent.SetActive(false);
        LeanTween.scale(multiplyWinContent, new Vector3(1f, 1f, 1f), 0.01f);
        LeanTween.moveY(multiplyWinContent, 0f, 0.01f);
        // Commits the multiplied amount and re-enables presses, so both wait for the end of the
        // three-second count-up.
        totalShowBonusAmount = multilpyBonusAmount;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString(AMOUNT_FORMAT);
        inPressing = false;
    }
    /// <summary>
    /// Shows the bonus view and the normal play view as opposites; passing false restores the play
    /// view.
    /// </summary>
    void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
        spinManager.inChecking = false;
    }
    /// <summary>
    /// Clears round state and hides the end banner for the next bonus. characterArray and
    /// devidedBonusArray are left as they are and rebuilt on the next EnterBonusMode.
    /// </summary>
    void ResetAllInfo()
    {
        multiplyRange = 0;
        multilpyBonusAmount = 0;
        bonusWin = 0;
        totalRepeat = 0;
        totalRepeatLeft = 0;
        totalRepeatAction = 0;
        bonusNumber = 0;
        bonusAmount = 0;
        bonusAmountLeft = 0;
        totalShowBonusAmount = 0;
        devidedBonusAmount = 0;
        devidedBonusAmountLeft = 0;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
        grassPressDisable = false;
        inPressing = false;
        bonusFeaturesType[0].SetActive(false);
        for (int i = 0; i < 8; i++)
        {
            normalGrass[i].SetActive(true);
            wetGrass[i].SetActive(false);
            tweenCharacter = wetGrass[i].transform.Find("spreadCharacter").gameObject;
            LeanTween.scaleY(tweenCharacter, 0, 0.01f);
            tk2dSprite tempSprite;
            tempSprite = bottomCharacter[i].GetComponent<tk2dSprite>();
            tempSprite.color = new Color(1, 1, 1, 1);
        }
    }
    #region Call by localize.

    /// <summary>
    /// Sets the three title texts from the language data, skipping any that are not assigned.
    /// </summary>
    public void ChangeLanguage(LanguageData manager)
    {
        if (titleDescriptionBonusFive != null)
        {
            titleDescriptionBonusFive.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusFive;
        }
        if (titleBonusFiveTypeOne != null)
        {
            titleBonusFiveTypeOne.GetComponent<EasyFontTextMesh>().Text = manager.titleBonusFiveTypeOne;
        }
        if (titleBonusFiveTypeTwo != null)
        {
            titleBonusFiveTypeTwo.GetComponent<EasyFontTextMesh>().Text = manager.titleBonusFiveTypeTwo;
        }
    }

    #endregion
}
