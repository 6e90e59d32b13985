// Project class (was missing): base of the old slot rooms' bonus games: entered from the spin flow, asks the slot server for the bonus result, pays it and returns to the base game.
using System.Collections;
using SimpleJSON;
using UnityEngine;
using BriveMex;
using OneSDK.StarterPack.Net;
using ValbeTia.Net.Slot;
using ValbeTia.SlotMachine;

/// <summary>
/// A bonus game: the spin manager opens it (EnterBonusMode) when a spin wins the bonus; the room
/// plays its picks, GetBonusGameRespondServer fetches what the bonus pays (BonusAmount, new
/// TotalCoins), and EndBonusGame closes it and hands back to the spin manager.
/// </summary>
public class SM_BaseBonusManager : MonoBehaviour, IRequester
{
    public const string AMOUNT_FORMAT = "###,###,###,##0";

    [Tooltip("Shown while the bonus result is being fetched")]
    public GameObject loadingObject;

    protected SpinManager spinManager;
    protected int currentMode;
    protected int bonusGameTotalAmount;

    private SlotBonusConnector bonusConnector;
    private bool waitingForServer;

    public virtual void Start()
    {
        if (spinManager == null)
        {
            spinManager = FindObjectOfType<SpinManager>();
        }

        ShowLoading(false);
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Opens the bonus game; the base fetches the result at once and ends.
    /// </summary>
    public virtual IEnumerator EnterBonusMode()
    {
        if (spinManager == null)
        {
            spinManager = FindObjectOfType<SpinManager>();
        }

        currentMode = spinManager != null ? spinManager.currentMode : 0;
        bonusGameTotalAmount = 0;
        yield return StartCoroutine(GetBonusGameRespondServer());
    }

    /// <summary>
    /// A bonus left open at the last login goes on.
    /// </summary>
    public virtual void ReEnterBonusMode()
    {
        StartCoroutine(EnterBonusMode());
    }

    /// <summary>
    /// The slot server's service address, ending in "/": the connectors' one, else the game manager's.
    /// </summary>
    public static string SlotServiceUrl()
    {
        string url = BaseConnector.GameServiceUrl;
        if (string.IsNullOrEmpty(url) && Singleton<ValbeTiaGameManager>.IsAlive)
        {
            url = ValbeTiaGameManager.Instance.GetGameServiceUrl();
        }

        if (!string.IsNullOrEmpty(url) && !url.EndsWith("/"))
        {
            url += "/";
        }
        return url;
    }

    /// <summary>
    /// Asks the slot server what the bonus pays (after delay seconds).
    /// </summary>
    protected IEnumerator GetBonusGameRespondServer(float delay = 0f)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        if (spinManager == null)
        {
            yield break;
        }

        string url = SlotServiceUrl();

        SlotMachineCore slotMachine = FindObjectOfType<SlotMachineCore>();
        SlotBonusConnector.BonusRequest request = new SlotBonusConnector.BonusRequest();
        request.ProtocolVersion = slotMachine != null ? slotMachine.protocolVersion : string.Empty;
        request.SessionId = spinManager.SessionId;
        request.Client = (int)Configuration.ClientPlatform;
        request.SlotId = slotMachine != null ? int.Parse(slotMachine.GameId) : 0;

        bonusConnector = new SlotBonusConnector();
        bonusConnector.SetRequester(this);
        bonusConnector.SetUrl(url + "Bonus");
        bonusConnector.SetParam(request);
        waitingForServer = true;
        ShowLoading(true);
        yield return StartCoroutine(bonusConnector.Connect());
        while (waitingForServer)
        {
            yield return null;
        }

        ShowLoading(false);
    }

    public void OnRequestSuccess(string response, string connectorId)
    {
        JSONNode root = JSON.Parse(response);
        if (root != null && root["Status"].AsInt == 200)
        {
            int amount = root["BonusAmount"].AsInt;
            spinManager.slotdata.bonusAmount = amount;
            bonusGameTotalAmount = amount;
            if (root["TotalCoins"] != null && Singleton<ValbeTiaGameManager>.IsAlive)
            {
                ValbeTiaGameManager.Instance.loginData.coinBalance = root["TotalCoins"].AsDouble;
            }

            waitingForServer = false;
            OnCollectBonusCompleted();
            return;
        }

        OnRequestFailed(root != null ? root["Status"].AsInt : -1, response, connectorId);
    }

    public void OnRequestFailed(int code, string message, string connectorId)
    {
        Debug.LogWarning("[SM_BaseBonusManager] bonus request failed " + code + ": " + message);
        waitingForServer = false;
        SlotMachineCore slotMachine = FindObjectOfType<SlotMachineCore>();
        if (slotMachine != null)
        {
            slotMachine.OnServerError(code, message);
        }
    }

    /// <summary>
    /// The bonus result is in: the bonus game closes.
    /// </summary>
    protected virtual void OnCollectBonusCompleted()
    {
        EndBonusGame(1f);
    }

    /// <summary>
    /// Closes the bonus game after delay seconds.
    /// </summary>
    public virtual void EndBonusGame(float delay = 0f)
    {
        StartCoroutine(EndBonusGameAfter(delay));
    }

    private IEnumerator EndBonusGameAfter(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        ExitBonusMode();
    }

    /// <summary>
    /// Back to the base game: the win is shown and the spin flow goes on.
    /// </summary>
    public virtual void ExitBonusMode()
    {
        if (spinManager == null)
        {
            return;
        }

        spinManager.slotdata.totalWin = spinManager.slotdata.bonusAmount;
        spinManager.DispatchUpdateDisplayEvent();
        spinManager.ExitBonusMode();
    }

    protected void ShowLoading(bool show)
    {
        if (loadingObject != null)
        {
            loadingObject.SetActive(show);
        }
    }
}
