/*
 * Runs a one-spin bonus round. EnterBonusMode fades and slides the bonus screen in, refills the
 * number strip and then computes multiply as bonus amount over total bet. StartScroll loops the
 * strip with a linear tween; after a fixed delay it cancels the loop, refills the images, writes
 * the result sprite and plays one slower eased pass, and then GameOver calls EndBonusGame.
 * ExitBonusMode slides everything back down and restores spin state and input. messageSprite is
 * chosen by ChangeLanguage and read by Reset and StartScroll, so a locale must be applied before
 * either of them runs.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room2500BonusGame : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// One linear pass of the strip from startingPos to endingPos, in seconds; the final eased pass
    /// lasts twice this.
    /// </summary>
    public float tweenAnimationTime = 1f;
    public LeanTweenType tweenType;
    public RectTransform scrollObj;
    public Sprite[] numberSprite;
    public Image[] numberObj;
    public Button spinBtn;
    public float startingPos;
    public float endingPos;

    /// <summary>
    /// Scales tweenAnimationTime into how long the strip loops before the stop, e.g. 1 s × 3 means
    /// the stop starts at 3 s.
    /// </summary>
    public float delayCancelLoopTimeMultiply = 3f;

    public GameObject mainBG;
    public GameObject startBG;
    public GameObject gameBG;
    public GameObject[] payLineNormal;
    public GameObject bottomBar;

    public GameObject backdropObj;
    public Sprite[] backdropSprite;
    public GameObject particle;

    [Header("ChangeLanguage")]
    public Sprite[] messageSpriteEN;
    public Sprite[] messageSpriteCN;
    public Image messageObj;
    public GameObject[] bonusInitTxtObj;
    private Sprite[] messageSprite;
    Room2500AudioManager audioManager;

    /// <summary>
    /// Set at the end of EnterBonusMode and read by SetResultSprite to pick the prize image.
    /// </summary>
    public float multiply;

    private int randomNum;

    public AnimationCurve animationCurve;

    /// <summary>
    /// Both ratios are rounded to two decimals, so a 4:3 screen (1.3333 → 1.33) matches the
    /// threshold exactly. Such screens and any narrower ones get the shrunken pay lines and
    /// backgrounds, while 16:9 (1.78) keeps the default sizes.
    /// </summary>
    public void Awake()
    {
        LanguageManager.Register(this);

        float temp = RoundUpRatio((Camera.main.aspect));
        if (temp <= RoundUpRatio((4.0f / 3.0f)))
        {
            foreach(GameObject line in payLineNormal)
            {
                line.transform.localScale = new Vector3(0.75f, 0.75f, 1);
            }

            mainBG.transform.localScale = new Vector3(0.137f, 0.152f, 1);
            startBG.transform.GetChild(0).transform.localScale = new Vector3(0.140f, 0.155f, 1);
            gameBG.transform.GetChild(0).transform.localPosition = new Vector3(-0.8f, 0, 0);
            gameBG.transform.GetChild(0).transform.localScale = new Vector3(0.9f, 1, 1);
        }
        // Found by a scene search, so a Room2500AudioManager must already exist here; StartScroll,
        // GameOver and EnterBonusMode all call it.
        audioManager = FindObjectOfType<Room2500AudioManager>();
    }

    /// <summary>
    /// Rounds to the nearest hundredth, e.g. 1.7777 → 177.77 → 178 → 1.78.
    /// </summary>
    float RoundUpRatio(float ratio)
    {
        return Mathf.Round(ratio * 100) / 100;
    }

    public AudioClip spinSfx;

    public void StartScroll()
    {
        audioManager.PlaySfx(spinSfx);
        // set spin start message
        messageObj.sprite = messageSprite[1];
        // Disabled so a second press cannot start another set of tweens; Reset turns it back on.
        spinBtn.interactable = false;

        // start spinning in loop tween
        LeanTween.value(scrollObj.gameObject, startingPos, endingPos, tweenAnimationTime).setOnUpdate((float x) =>
        {
            scrollObj.transform.localPosition = new Vector3(x, 0.00f, 0);
        }).setEase(LeanTweenType.linear).setLoopClamp().setOnComplete(() =>
        {
            // if spin loop complete, reset position and repeat spinning
            scrollObj.transform.localPosition = new Vector3(0, 0.00f, 0);
            RandomNumber();
        });

        // start setup cancel tween
        LeanTween.delayedCall(scrollObj.gameObject, tweenAnimationTime * delayCancelLoopTimeMultiply, () =>
        {
            LeanTween.cancel(scrollObj.gameObject);

            //start final setup tween
            RandomNumber();
            // Runs after RandomNumber so the result image in the second-to-last slot is not
            // replaced by a random one.
            SetResultSprite();
            LeanTween.value(scrollObj.gameObject, startingPos, endingPos, tweenAnimationTime * 2).setOnUpdate((float x) =>
            {
                scrollObj.transform.localPosition = new Vector3(x, 0.00f, 0);
            }).setEase(animationCurve).setOnComplete(() =>
            {
                GameOver();
            });
        });
    }

    public void GameOver()
    {
        particle.SetActive(true);
        audioManager.ExitBonus();
        EndBonusGame(3f);
    }

    /// <summary>
    /// Needs at least three images. Except on the first fill, the last three sprites are copied
    /// into slots 0–2 before the rest are randomized. With ten images, slots 7, 8 and 9 go to 0, 1
    /// and 2, and slots 3–9 are redrawn, so the strip starts with the images last shown at its end.
    /// </summary>
    public void RandomNumber(bool isFirst = false)
    {
        int j = 0;
        int numberCount = numberObj.Length;

        if (!isFirst)
        {
            int temp = 3;
            j = 3;
            for (int i = 0; i < j; ++i)
            {
                numberObj[i].sprite = numberObj[numberObj.Length - temp].sprite;
                temp--;
            }
        }

        for (int i = j; i < numberCount; ++i)
        {
            randomNum = Random.Range(0, numberSprite.Length);
            numberObj[i].sprite = numberSprite[randomNum];
        }
    }

    /// <summary>
    /// Maps multiply into 5-wide bands from 20 upward: below 20 gives index 0, 50 or more gives 7,
    /// and 37 falls in 35–40 for index 4. numberSprite therefore needs at least eight entries.
    /// </summary>
    public void SetResultSprite()
    {
        int spriteIndex = 0;

        if (multiply >= 50)
            spriteIndex = 7;
        else if (multiply >= 45 && multiply < 50)
            spriteIndex = 6;
        else if (multiply >= 40 && multiply < 45)
            spriteIndex = 5;
        else if (multiply >= 35 && multiply < 40)
            spriteIndex = 4;
        else if (multiply >= 30 && multiply < 35)
            spriteIndex = 3;
        else if (multiply >= 25 && multiply < 30)
            spriteIndex = 2;
        else if (multiply >= 20 && multiply < 25)
            spriteIndex = 1;
        else spriteIndex = 0;

        numberObj[numberObj.Length - 2].sprite = numberSprite[spriteIndex];
    }

    /// <summary>
    /// Locales other than EN and CN leave messageSprite and the intro text unchanged; until EN or
    /// CN is applied, messageSprite is null.
    /// </summary>
    public void ChangeLanguage(LanguageData data)
    {
        switch (data.localeCode)
        {
            case LocaleCode.EN:
                messageSprite = messageSpriteEN;
                bonusInitTxtObj[0].SetActive(true);
                bonusInitTxtObj[1].SetActive(false);
                break;
            case LocaleCode.CN:
                messageSprite = messageSpriteCN;
                bonusInitTxtObj[1].SetActive(true);
                bonusInitTxtObj[0].SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Called from EnterBonusMode to draw a full random strip, re-enable spin and show the ready
    /// message.
    /// </summary>
    public void Reset()
    {
        RandomNumber(true);
        spinBtn.interactable = true;
        // set ready message
        messageObj.sprite = messageSprite[0];
    }

    /// <summary>
    /// The screen starts transparent and the main background is pushed 54 units down. After one
    /// second it fades in while sliding up, and 2.5 s later the bonus music starts and the start
    /// screen gives way to the game screen.
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        gameObject.transform.localPosition = new Vector3(0, 0, 0);

        mainBG.transform.parent.transform.localPosition = new Vector3(0, -54, 0);
        gameBG.GetComponent<CanvasGroup>().alpha = 0;

        ShowBottomBar(false);

        yield return new WaitForSeconds(1);

        LeanTween.value(gameObject, 0, 1, 1).setOnUpdate((float a) =>
        {
            gameObject.GetComponent<CanvasGroup>().alpha = a;
        });

        startBG.SetActive(true);

        LeanTween.value(gameObject, -54, 0, 0.5f).setOnUpdate((float y) =>
        {
            mainBG.transform.parent.transform.localPosition = new Vector3(0, y, 0);
        });
        yield return new WaitForSeconds(2.5f);

        audioManager.PlaySfx(audioManager.clip.bonusBgm, null, true);
        audioManager.EnterBonus();

        backdropObj.GetComponent<SpriteRenderer>().sprite = backdropSprite[0];

        startBG.SetActive(false);

        gameBG.SetActive(true);

        LeanTween.value(gameBG, 0, 1, 1).setOnUpdate((float a) =>
        {
            gameBG.GetComponent<CanvasGroup>().alpha = a;
        });


        Reset();

        yield return new WaitForSeconds(1);

        // Computed last, one second after Reset; a bonus of 3700 on a total bet of 100 gives 37.
        multiply = spinManager.slotdata.bonusAmount / spinManager.slotdata.totalBet;
    }

    /// <summary>
    /// Clearing inChecking and bonusAmount and re-enabling input hands control back to normal
    /// spins.
    /// </summary>
    public override void ExitBonusMode()
    {
        backdropObj.GetComponent<SpriteRenderer>().sprite = backdropSprite[1];
        particle.SetActive(false);

        spinManager.inChecking = false;
        spinManager.slotdata.bonusAmount = 0;

        SlotMachineEvent.DoInputDisabled(false);

        LeanTween.value(gameObject, 0, -54, 0.5f).setOnUpdate((float y) =>
        {
            mainBG.transform.parent.transform.localPosition = new Vector3(0, y, 0);
            gameBG.transform.localPosition = new Vector3(0, y, 0);
        }).setOnComplete(()=> 
        {
            gameBG.SetActive(false);
            gameBG.transform.localPosition = new Vector3(0, 0, 0);
        });
    }

    /// <summary>
    /// -1.509 is the shown position and -2.45 is the lower, hidden one; both moves take one second.
    /// </summary>
    public void ShowBottomBar(bool isShow = true)
    {
        if(isShow)
            LeanTween.moveLocalY(bottomBar, -1.509f, 1);
        else
            LeanTween.moveLocalY(bottomBar, -2.45f, 1);
    }
}
