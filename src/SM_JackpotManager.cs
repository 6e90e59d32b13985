// Project class (was missing): the jackpot of the fruit-server rooms' bonus games: a bonus pick made in the jackpot mode asks the slot server for the jackpot won, shows it and hands back to the bonus game.
using System.Collections;
using SimpleJSON;
using UnityEngine;
using BriveMex;
using OneSDK.StarterPack.Net;
using ValbeTia.Net.Slot;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Game;

/// <summary>
/// GetJackpotGameRespondServer posts Jackpot and reads {Jackpot{Type, Amount}, TotalCoins}; the
/// room's jackpot game (if any) shows the prize, then the spin manager leaves the jackpot and the
/// bonus game replays the pick that was held back (ReEnterBonusMode).
/// </summary>
public class SM_JackpotManager : MonoBehaviour, IRequester
{
    private static SM_JackpotManager instance;

    private SpinManager spinManager;
    private SlotJackpotConnector jackpotConnector;
    private bool waitingForServer;

    public static SM_JackpotManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SM_JackpotManager>();
            }

            return instance;
        }
    }

    public IEnumerator GetJackpotGameRespondServer()
    {
        spinManager = FindObjectOfType<SpinManager>();
        SlotMachineCore slotMachine = FindObjectOfType<SlotMachineCore>();
        if (spinManager == null || slotMachine == null)
        {
            yield break;
        }

        string url = SM_BaseBonusManager.SlotServiceUrl();

        SlotJackpotConnector.JackpotRequest request = new SlotJackpotConnector.JackpotRequest();
        request.ProtocolVersion = slotMachine.protocolVersion;
        request.SessionId = spinManager.SessionId;
        request.Client = (int)Configuration.ClientPlatform;
        request.SlotId = int.Parse(slotMachine.GameId);

        jackpotConnector = new SlotJackpotConnector();
        jackpotConnector.SetRequester(this);
        jackpotConnector.SetUrl(url + "Jackpot");
        jackpotConnector.SetParam(request);
        waitingForServer = true;
        yield return StartCoroutine(jackpotConnector.Connect());
        while (waitingForServer)
        {
            yield return null;
        }
    }

    public void OnRequestSuccess(string response, string connectorId)
    {
        waitingForServer = false;
        JSONNode root = JSON.Parse(response);
        if (root == null || root["Status"].AsInt != 200)
        {
            OnRequestFailed(root != null ? root["Status"].AsInt : -1, response, connectorId);
            return;
        }

        spinManager.slotdata.jackpotType = root["Jackpot"]["Type"].AsInt;
        spinManager.slotdata.jackpotAmount = (long)root["Jackpot"]["Amount"].AsDouble;
        if (root["TotalCoins"] != null && Singleton<ValbeTiaGameManager>.IsAlive)
        {
            ValbeTiaGameManager.Instance.loginData.coinBalance = root["TotalCoins"].AsDouble;
        }

        JackpotGameManager jackpotGame = FindObjectOfType<JackpotGameManager>();
        if (jackpotGame != null && spinManager.slotdata.jackpotType >= 0)
        {
            jackpotGame.InitializeJackpot(spinManager.slotdata.jackpotType, spinManager.slotdata.jackpotAmount, BackToBonusGame);
        }
        else
        {
            BackToBonusGame();
        }
    }

    public void OnRequestFailed(int code, string message, string connectorId)
    {
        Debug.LogWarning("[SM_JackpotManager] jackpot request failed " + code + ": " + message);
        waitingForServer = false;
        SlotMachineCore slotMachine = FindObjectOfType<SlotMachineCore>();
        if (slotMachine != null)
        {
            slotMachine.OnServerError(code, message);
        }
    }

    private void BackToBonusGame()
    {
        spinManager.inJackpot = false;
        spinManager.currentMode = SlotMachineCore.GameMode.NORMAL;
        spinManager.DispatchUpdateDisplayEvent();
        SM_BaseBonusManager bonusGame = FindObjectOfType<SM_BaseBonusManager>();
        if (bonusGame != null)
        {
            bonusGame.ReEnterBonusMode();
        }
    }
}
