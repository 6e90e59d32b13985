/*
 * Connects five buttons to filters on the scene's LobbyContentManager, and rotates a panel showing
 * jackpot amounts. Start builds a sprite lookup keyed by a suffix of each sprite's name, registers
 * with LanguageManager and attaches the click listeners. SetupJackpotData stores per-key jackpot
 * amounts. The UpdateJackpotPanel coroutine reads those amounts while it steps through jackpotKeys
 * using the shared index field. It needs Start to have filled jackpotKeys and SetupJackpotData to
 * have run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia;
using ValbeTia.Lobby;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.View;
using ValbeTia.SlotMachine.View.Widget;
using ValbeTia.UserInterface.AnimateUI;
using ValbeTia.Utils;

public class LobbyBottomPanelManager : MonoBehaviour, ILanguageManager
{
    #region Jackpot UI

    [Header("Jackpot UI")]
    public Text titleGrand;
    public Text titleMajor;
    public Text titleMinor;
    public Text titleMini;
    /// <summary>
    /// The coroutine writes Grand, Major, Minor and Mini to elements 0 to 3, so this array needs at
    /// least four entries.
    /// </summary>
    public Text[] jackpotValueText;

    public Image jackpotDiamondContainer;
    public Sprite[] jackpotDiamonds;

    private Dictionary<string, JackpotData> jackpotDataDict;
    private Dictionary<string, Sprite> jackpotDiamondDict;

    public Font[] fontType;

    private NewLobbyAudioManager audioManager;

    #endregion Jackpot UI

    #region Control Panel

    [Header("Control Panel Buttons")]
    [Tooltip("The listener will be assigned based on the index")]
    [SerializeField]
    private Button btnSpecial;

    [SerializeField]
    private Button btnHome;

    [SerializeField]
    private Button btnSlot;

    [SerializeField]
    private Button btnArcade;

    [SerializeField]
    private Button btnTable;

    #endregion Control Panel

    /// <summary>
    /// This is the position in jackpotKeys of the next tier the coroutine shows. Start resets it to
    /// 0, and the coroutine wraps it back to 0 after the last key.
    /// </summary>
    private int index;

    private string[] jackpotKeys;

    private LobbyContentManager contentManager;

    #region Function to manage UI and input

    private void Start()
    {
        jackpotDiamondDict = new Dictionary<string, Sprite>();
        index = 0;
        for (int i = 0; i < jackpotDiamonds.Length; i++)
        {
            string jackpotName = jackpotDiamonds[i].name;
            // The key is the text after the first "-", so a sprite named "diamond-GRAND" is stored
            // under "GRAND". A name with no "-" gives IndexOf -1, so Substring(0) keeps the whole
            // name. Two sprites with the same suffix make Add throw.
            jackpotName = jackpotName.Substring(jackpotName.IndexOf("-", System.StringComparison.Ordinal) + 1);
            jackpotDiamondDict.Add(jackpotName, jackpotDiamonds[i]);
            // The key array is rebuilt on every pass, so only the copy from the last pass holds
            // every key. An empty sprite array leaves jackpotKeys null.
            jackpotKeys = new string[jackpotDiamondDict.Keys.Count];
            jackpotDiamondDict.Keys.CopyTo(jackpotKeys, 0);
        }

        audioManager = FindObjectOfType<NewLobbyAudioManager>();

        LanguageManager.Register(this);

        BindButtonEvents();

        SetupControlPanelButtons();
    }

    private void BindButtonEvents()
    {
    }

    private void SetupControlPanelButtons()
    {
        btnSlot.onClick.AddListener(DisplaySlotGames);
        btnArcade.onClick.AddListener(DisplayArcadeGames);
        btnTable.onClick.AddListener(DisplayTableGames);
        btnSpecial.onClick.AddListener(DisplayHotGames);

        // The home button filters to live casino games when casino support is on; otherwise it
        // shows the NONE category.
        if (Configuration.SupportCasino)
        {
            btnHome.onClick.AddListener(DisplayFlavourSpecificGames);
        }
        else
        {
            btnHome.onClick.AddListener(DisplayAllGamesOrHome);
        }

        // The listeners use contentManager only when a button is clicked, so finding it after they
        // are attached still works.
        contentManager = FindObjectOfType<LobbyContentManager>();
    }

    private void SetInteractable(CanvasGroup canvasGroup, bool isInteractable)
    {
        canvasGroup.interactable = isInteractable;
        // A disabled group is drawn at half opacity rather than hidden.
        canvasGroup.alpha = isInteractable ? 1.0f : 0.5f;
    }

    private void DisplaySlotGames()
    {
        contentManager.FilterGameDataList(GameData.Category.SLOT);
    }

    private void DisplayTableGames()
    {
        contentManager.FilterGameDataList(GameData.Category.TABLE);
    }

    private void DisplayAllGamesOrHome()
    {
        contentManager.FilterGameDataList(GameData.Category.NONE);
    }
    private void DisplayFlavourSpecificGames()
    {
        contentManager.FilterGameDataList(GameData.Category.LIVE_CASINO);
    }

    private void DisplayArcadeGames()
    {
        contentManager.FilterGameDataList(GameData.Category.ARCADE);
    }
    
    
    private void DisplayHotGames()
    {
        // Featured games are chosen by the content manager's own rule, not by a category.
        contentManager.FilterGameDataListByFeatured();
    }

    #endregion Function to manage UI and input

    #region Jackpot

    public void SetupJackpotData(Dictionary<string, JackpotData> jackpotData)
    {
        // The dictionary is stored by reference, so the caller's later changes show up in the next
        // tier the coroutine displays.
        jackpotDataDict = jackpotData;

        if (jackpotDataDict.Count > 0)
        {
        }
    }

    #endregion Jackpot

    #region Audio Region

    public void OnClickMainTab(int buttonNumber)
    {
        // The same main-tab clip plays for every button number.
        audioManager.PlaySfx(audioManager.clipMainTab, null, false);
    }

    #endregion Audio Region

    public void ChangeLanguage(LanguageData data)
    {
        int index = 0;
        if (data.localeCode == LocaleCodes.English)
        {
            index = 0;
        }
        else
        {
            index = 1;
        }
    }

    /// <summary>
    /// With the default loop of -1 this runs until the coroutine is stopped; any other value skips
    /// the loop and ends at once.
    /// </summary>
    private IEnumerator UpdateJackpotPanel(int loop = -1)
    {
        float waitTime = 0f;
        while (loop == -1)
        {
            // waitTime is read only after this tier's fade-out callback has run and set it.
            string tempJackpotCode = jackpotKeys[index];
            bool fadeOutDone = false;
            LeanTween.value(gameObject, 1f, 0f, 0.2f).setOnUpdate(
                (value) =>
                {
                    ChangeAlphaValue(value);
                }).setOnComplete(
                () =>
                {
                    // The lambda reads tempJackpotCode when the fade-out completes, not when the
                    // tween is created. Each pass has its own variable, so later passes do not
                    // change it.
                    jackpotDiamondContainer.sprite = jackpotDiamondDict[tempJackpotCode];
                    if (jackpotDataDict.ContainsKey(tempJackpotCode))
                    {
                        // The format adds group separators and keeps one digit: 1234567 shows as
                        // "1,234,567" and 0 shows as "0".
                        jackpotValueText[0].text = jackpotDataDict[tempJackpotCode].Grand.ToString("###,###,###,##0");
                        jackpotValueText[1].text = jackpotDataDict[tempJackpotCode].Major.ToString("###,###,###,##0");
                        jackpotValueText[2].text = jackpotDataDict[tempJackpotCode].Minor.ToString("###,###,###,##0");
                        jackpotValueText[3].text = jackpotDataDict[tempJackpotCode].Mini.ToString("###,###,###,##0");

                        LeanTween.value(gameObject, 0f, 1f, 0.2f).setOnUpdate(
                            (value) =>
                            {
                                ChangeAlphaValue(value);
                            });
                        waitTime = 5f;
                    }
                    else
                    {
                        // A tier with no jackpot data skips the fade-in and the 5 second wait, so
                        // the next tier starts at once from zero alpha.
                        waitTime = 0f;
                    }
                    fadeOutDone = true;
                });
            // The index moves on before the fade finishes; with three keys it goes 0, 1, 2, 0.
            if (index < jackpotKeys.Length - 1)
            {
                index++;
            }
            else
            {
                index = 0;
            }
            yield return new WaitUntil(() => fadeOutDone);
            // waitTime is read here, after the callback has set it, so a shown tier stays for 5
            // seconds plus its 0.2 second fade-in tween.
            yield return new WaitForSeconds(waitTime);
        }
    }

    private void ChangeAlphaValue(float value)
    {
    }
}
