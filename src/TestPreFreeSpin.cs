/*
 * Sends one pre-free-spin request on Start. It implements IRequester, so the connector reports
 * back through OnRequestSuccess or OnRequestFailed, and both only log.
 */
using UnityEngine;
using ValbeTia.Net;
using OneSDK.StarterPack.Net;
public class TestPreFreeSpin :MonoBehaviour, IRequester
{

    private SlotPreFreeSpinConnector preFreeSpinConnector;

    public void OnRequestFailed(int code, string message, string connectorId)
    {
        Debug.Log("request failed");
    }

    public void OnRequestSuccess(string response, string connectorId)
    {
        Debug.Log("request success");
    }

    void Start()
    {
        SlotPreFreeSpinConnector.Request request = new SlotPreFreeSpinConnector.Request("38.0.0", "-1", 5, "3700", 5);
        
        // The URL, requester and parameters are set before Connect, which then runs as a
        // coroutine.
        preFreeSpinConnector = new SlotPreFreeSpinConnector();
        preFreeSpinConnector.SetUrl("http://172.18.6.186:16888/p038/PreFreeSpin");
        preFreeSpinConnector.SetRequester(this);
        preFreeSpinConnector.SetParam(request);
        StartCoroutine(preFreeSpinConnector.Connect());


    }
}
