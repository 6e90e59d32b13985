// Project class (was missing): the top bar of the old slot rooms (player name, balance, setting and help buttons, their pop-ups).
using UnityEngine;
using ValbeTia.SlotMachine;
using UnityEngine.UI;
using BriveMex;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

/// <summary>
/// Shows the player's name and balance, refreshed on every display update of the machine,
/// and opens the setting and help pop-ups (closed again when the reels start).
/// </summary>
public class SM_TopUIBarManager : MonoBehaviour
{
    /// <summary>
    /// Balance argument meaning "take the balance the game manager holds".
    /// </summary>
    public const long CURRENT_BALANCE = long.MinValue + 1;

    private static SM_TopUIBarManager instance;

    public static SM_TopUIBarManager Instance
    {
        get { return instance; }
    }

    public GameObject usernameText;
    public GameObject balanceText;
    public GameObject settingButton;
    public GameObject helpButton;
    public GameObject settingPopUp;
    public GameObject helpPopUp;
    public bool inHelp;

    private string username;

    protected virtual void Awake()
    {
        instance = this;
        SlotUI.AddClick(settingButton, () => TogglePopUp(settingPopUp));
        SlotUI.AddClick(helpButton, () =>
        {
            TogglePopUp(helpPopUp);
            inHelp = helpPopUp != null && helpPopUp.activeSelf;
        });
        HideAllPopUp();
    }

    protected virtual void OnEnable()
    {
        SlotMachineEvent.UpdateDisplay += OnUpdateDisplay;
    }

    protected virtual void OnDisable()
    {
        SlotMachineEvent.UpdateDisplay -= OnUpdateDisplay;
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void OnUpdateDisplay(SlotData data)
    {
        TopInfoIntegration(data.username, data.totalCoins);
    }

    private void TogglePopUp(GameObject popUp)
    {
        if (popUp == null)
        {
            return;
        }

        bool show = !popUp.activeSelf;
        HideAllPopUp();
        popUp.SetActive(show);
    }

    /// <summary>
    /// Shows the name (null keeps the shown one) and the balance (CURRENT_BALANCE or lower
    /// reads the game manager's).
    /// </summary>
    public void TopInfoIntegration(string playerName = null, long totalCoins = CURRENT_BALANCE)
    {
        if (playerName != null)
        {
            username = playerName;
        }

        if (totalCoins <= CURRENT_BALANCE)
        {
            totalCoins = Singleton<ValbeTiaGameManager>.IsAlive ? (long)ValbeTiaGameManager.Instance.loginData.coinBalance : 0;
        }

        SlotUI.SetText(usernameText, username);
        UpdateUserBalance(totalCoins);
    }

    public void UpdateUserBalance(long totalCoins)
    {
        if (totalCoins <= CURRENT_BALANCE)
        {
            totalCoins = Singleton<ValbeTiaGameManager>.IsAlive ? (long)ValbeTiaGameManager.Instance.loginData.coinBalance : 0;
        }

        SlotUI.SetText(balanceText, totalCoins.ToString("#,##0"));
    }

    public void HideAllPopUp()
    {
        if (settingPopUp != null)
        {
            settingPopUp.SetActive(false);
        }

        if (helpPopUp != null)
        {
            helpPopUp.SetActive(false);
        }

        inHelp = false;
    }

    /// <summary>
    /// The reels are at rest again: setting and help can be opened.
    /// </summary>
    public static void EnableSettingButtonAndHelpButton()
    {
        if (instance == null)
        {
            return;
        }

        SlotUI.SetInteractable(instance.settingButton, true);
        SlotUI.SetInteractable(instance.helpButton, true);
    }

}
