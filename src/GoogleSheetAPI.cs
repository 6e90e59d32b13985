/*
 * When Send is called, reads the player id, bet and win/loss text from three InputField objects
 * and posts them to BASE_URL as web form fields. SlotAutoBot uses the same three field keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoogleSheetAPI : MonoBehaviour
{
    public GameObject playerIdObj;
    public GameObject playerBetObj;
    public GameObject playerWinLoseObj;

    public string playerId;
    public string playerBet;
    public string playerWinLose;

    public string BASE_URL = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/formResponse";

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Send()
    {
        // GetComponent returns null when an object has no InputField, and reading .text then
        // throws.
        playerId = playerIdObj.GetComponent<InputField>().text;
        playerBet = playerBetObj.GetComponent<InputField>().text;
        playerWinLose = playerWinLoseObj.GetComponent<InputField>().text;

        StartCoroutine(Post(playerId, playerBet, playerWinLose));
    }

    IEnumerator Post(string id, string bet, string winlose)
    {
        WWWForm form = new WWWForm();
        form.AddField("entry.2128194379", id);
        form.AddField("entry.287037317", bet);
        form.AddField("entry.149231836", winlose);
        
        byte[] rawData = form.data;
        // The request runs inside a coroutine, and nothing is read from its result.
        WWW www = new WWW(BASE_URL, rawData);

        yield return www;

    }
}
