/*
 * Runs an automated spin loop through a SlotDataBotManager. After a login with a pasted token,
 * each frame sends one spin request while none is pending, until the requested count runs out, and
 * each response adds its net win or loss to a running total. Bet, line, multiplier and count
 * values are reparsed from their InputFields every frame. Unless isLocal is set, each response
 * also posts the player id, the bet and the running total to a web form.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace Fenrivia.Slot
{
    public class SlotAutoBot : MonoBehaviour
    {
        public GameObject loginObj;
        public GameObject loginSuccess;
        public InputField tokenInput;
        public InputField betValueInput;
        public InputField lineNumInput;
        public InputField mulitplierInput;
        public InputField botNumberInput;

        string token;
        int betValue;
        int lineNum;
        int multiplier;
        bool isRequest;
        bool isStart;

        int firstAmount;
        int myAmount;

        int count;
        public int autoBotNumber;
        public int playerWinLose;

        public SlotDataBotManager dataManager;
        private string playerId = string.Empty;
        public int freeSpinCount = 25;

        public double totalWinLose;

        public string BASE_URL = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/formResponse";

        public bool isLocal = false;

        // Start is called before the first frame update
        void Start()
        {
            botNumberInput.text = "100";
            betValueInput.text = "1";
            lineNumInput.text = "25";
            mulitplierInput.text = "1";
        }

        public void StartLogin()
        {
            token = tokenInput.text;
            // int.Parse throws FormatException when a field is empty or not numeric.
            betValue = int.Parse(betValueInput.text);
            lineNum = int.Parse(lineNumInput.text);
            multiplier = int.Parse(mulitplierInput.text);
            dataManager.ConnectSocket(token);
        }

        public void SuccessLogin(string _playerId)
        {
            playerId = _playerId;
            loginObj.SetActive(false);
            loginSuccess.SetActive(true);
        }

        // Update is called once per frame
        void Update()
        {
            // isRequest blocks a new request until OnReceiveResponse clears it, so at most one
            // spin is outstanding at a time.
            if (!isRequest && isStart && autoBotNumber != 0)
            {
                OnRequestSpinResult();
            }

            // Reparsed every frame, so editing the count field during a run changes how many spins
            // remain; an empty or non-numeric field throws here on every frame.
            autoBotNumber = int.Parse(botNumberInput.text);
            betValue = int.Parse(betValueInput.text);
            lineNum = int.Parse(lineNumInput.text);
            multiplier = int.Parse(mulitplierInput.text);
        }

        public void OnRequestSpinResult()
        {
            // Decrements the count and writes it back into the field so the next reparse sees the
            // new value. Reaching 0 stops the loop once this request is sent.
            autoBotNumber--;
            botNumberInput.text = autoBotNumber.ToString();
            if(autoBotNumber == 0)
            {
                isStart = false;
            }
            count++;

            dataManager.OnRequestSpinResult(lineNum, betValue, multiplier);
            
            isRequest = true;
        }

        public void OnReceiveResponse(SlotSpinData data)
        {
            // The stake is bet times lines, for example 1 × 25 = 25, so a response with a total
            // win of 40 adds +15. When freeSpinNum is above 0 the stake counts as 0 and the whole
            // win is added.
            double amount = betValue * lineNum;

            if(data.freeSpinNum > 0)
            {
                amount = 0;
            }
            double result = data.curTotalWin - amount;

            totalWinLose += result;

            isRequest = false;


            // For Google Form (Server only)
            if (!isLocal)
            {
                // Posts the running total, not the result of this spin alone.
                StartCoroutine(Post(playerId.ToString(), betValue.ToString(), totalWinLose.ToString()));
            }
        }

        /// <summary>
        /// Sends free-info requests 1 and 2 plus one spin directly, bypassing the isRequest gate.
        /// </summary>
        public void ChangeMode()
        {
            Debug.LogWarning("Enter FreeSpin");
            dataManager.OnRequestFreeInfo(1);
            dataManager.OnRequestFreeInfo(2);
            dataManager.OnRequestSpinResult(lineNum, betValue, multiplier);
        }
        
        IEnumerator Post(string id, string bet, string winlose)
        {
            WWWForm form = new WWWForm();
            form.AddField("entry.2128194379", id);
            form.AddField("entry.287037317", bet);
            form.AddField("entry.149231836", winlose);

            byte[] rawData = form.data;
            // Supplying form bytes makes this a POST to BASE_URL; the coroutine waits for it to
            // finish and reads nothing back.
            WWW www = new WWW(BASE_URL, rawData);

            yield return www;

        }

        /// <summary>
        /// Toggles the run on or off. A count of zero is raised to 1, so restarting a finished run
        /// without editing the field performs exactly one spin before isStart turns false again.
        /// </summary>
        public void StartGame()
        {
            if(autoBotNumber == 0)
            {
                autoBotNumber = 1;
            }
            isStart = !isStart;
        }
    }
}
