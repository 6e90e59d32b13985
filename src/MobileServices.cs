/*
 * Runs a chain of form-encoded POST requests against a lobby server and shows the ranking results
 * in Unity UI. startMobile posts the incoming session token, and a successful reply yields a
 * second session value that StartAccount uses to fetch the player id. After that the leaderboard
 * is requested every second and its rows are redrawn. EndGame queries the same leaderboard once
 * more to show the player's final placement. Every request is signed with an MD5 hash of its
 * fields, the shared dateTime and appSignature, and all requests go through Post, which calls back
 * only on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using BriveMex;
using MinoDex.Fish4;
using System;
using SimpleJSON;
using PelveRix.Lobby.GameMode.StarRanking;
using TMPro;
using UnityEngine.UI;


public class MobileServices : MonoBehaviour
{
    public string session;
    public string session2;
    public string roomcode;
    /// <summary>
    /// Captured once in startMobile and reused as the request time in every later request and
    /// signature.
    /// </summary>
    public string dateTime;
    /// <summary>
    /// Overwritten by each request, so it holds the signature of the most recent one.
    /// </summary>
    private string encrypToken = string.Empty;
    private string appSignature = "YOUR_APP_SIGNATURE";
    public string mainLink = "http://203.0.113.10:8380";
    public string token = string.Empty;

    /// <summary>
    /// Filled from the account reply and matched against each leaderboard entry's name field to
    /// find the player.
    /// </summary>
    private string playerId = string.Empty;

    public GameObject[] rankingObj;
    public Text[] rankingScore;
    public Text[] rankingName;
    public GameObject rankingMainObj;
    public GameObject openButton;
    public GameObject closeButton;
    public Text rank;
    public Text rankScore;

    public GameObject mainResult;
    public GameObject[] result;
    public Text rankingResult;
    /// <summary>
    /// Receives the response body and the optional data string, which Post passes through
    /// unchanged.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(string text, string data);

    public void OpenRanking()
    {
        rankingMainObj.SetActive(true);
        openButton.SetActive(false);
        closeButton.SetActive(true);
        // Starting from zero scale makes the panel grow in over 0.3 seconds each time it opens.
        rankingMainObj.transform.localScale = new Vector3(0,0,0);
        LeanTween.scale(rankingMainObj, new Vector3(1,1,1), 0.3f).setEaseOutCubic();
    }

    public void CloseRanking()
    {
        rankingMainObj.transform.localScale = new Vector3(1,1,1);
        // The panel and the buttons change only after the shrink finishes, so the animation stays
        // visible.
        LeanTween.scale(rankingMainObj, new Vector3(0, 0, 0), 0.3f).setEaseInCubic().setOnComplete(() => {
            closeButton.SetActive(false);
            openButton.SetActive(true);
            rankingMainObj.SetActive(false);
        });
    }
    public void startMobile(string _session, string _roomcode, string _mainLink)
    {
        Debug.Log(_session+" / "+ _roomcode);
        session = _session;
        roomcode = _roomcode;
        dateTime = System.DateTime.Now.ToString();
        mainLink = _mainLink;
        // Hashes the token, the request time and appSignature joined in that order; the same
        // dateTime string is also sent as reqDateTime.
        string stringHash = session+dateTime+appSignature;
        
        encrypToken = MD5Encryp.Md5Sum(stringHash);
        WWWForm form = new WWWForm();
        form.AddField("token", session);
        form.AddField("reqDateTime", dateTime);
        form.AddField("securityToken", encrypToken);
        StartCoroutine(Post(mainLink+"/mobile/session/processToken", form, OnSuccessLogin));
    }

    void OnSuccessLogin(string response, string data1)
    {
        if (String.IsNullOrEmpty(response))
            return;
        Debug.Log(response);

        JSONNode jSONNode = JSON.Parse(response);

        // An error reply stops the chain here, so no account or leaderboard request follows.
        if(jSONNode[0] == "system.error") // error
        {
            return;
        }
 
        // The second element of the reply becomes the session used by every later request.
        session2 = (string)jSONNode[1]; // sesion success kondisi
        StartAccount();        
    }

    public void StartAccount()
    {
        // session2 is hashed twice, matching its two form fields, session and sessionToken.
        string stringHash = session2+session2+dateTime+appSignature;
        
        encrypToken = MD5Encryp.Md5Sum(stringHash);
        WWWForm form = new WWWForm();
        form.AddField("session", session2);
        form.AddField("sessionToken", session2);
        form.AddField("reqDateTime", dateTime);
        form.AddField("securityToken", encrypToken);
        StartCoroutine(Post(mainLink+"/mobile/lobby/getAccountInfo", form, OnSuccessAccount));
    }

    void OnSuccessAccount(string response, string data1)
    {
        if (String.IsNullOrEmpty(response))
            return;
        Debug.Log(response);

        JSONNode jSONNode = JSON.Parse(response);
        //invok leaderboard
        InvokeRepeating("StartLeaderboard", 0f, 1f);
        playerId = (string)jSONNode["playerId"];
    }

    public void StartLeaderboard()
    {
        // Follows the same signing pattern as the other requests, with the room code and the fixed
        // game code "38" inserted after the session.
        string stringHash = session2+roomcode+"38"+dateTime+appSignature;
        encrypToken = MD5Encryp.Md5Sum(stringHash);
        WWWForm form = new WWWForm();
        form.AddField("session", session2);
        form.AddField("roomCode", roomcode);
        form.AddField("gameCode", "38");
        form.AddField("reqDateTime", dateTime);
        form.AddField("securityToken", encrypToken);
        StartCoroutine(Post(mainLink+"/mobile/lobby/getLeaderboard", form, OnSuccessLeaderboard));
    }

    void OnSuccessLeaderboard(string response, string data1)
    {
        if (String.IsNullOrEmpty(response))
            return;
        Debug.Log(response);

        JSONNode jSONNode = JSON.Parse(response);

        // Hiding every row first clears rows left over from an earlier, longer list.
        for(int i=0; i<rankingObj.Length; i++)
        {
            rankingObj[i].SetActive(false);
        }

        for(int i=0; i<jSONNode["data"].Count; i++)
        {
            // The entry's position gives the rank, so a match at index 4 shows "5"; if the player
            // is absent, the previous rank text stays.
            if(string.Compare(playerId, (string)jSONNode["data"][i]["name"]) == 0)
            {
                rankScore.text = jSONNode["data"][i]["score"].AsFloat.ToString();
                rank.text = (i+1).ToString();
            }
            // Entries past the available rows are still checked for the player's rank but are not
            // displayed.
            if(i >= rankingObj.Length || i >= rankingScore.Length || i >= rankingName.Length)
            {
                continue;
            }
            rankingObj[i].SetActive(true);
            rankingScore[i].text = jSONNode["data"][i]["score"].AsFloat.ToString();
            rankingName[i].text = (string)jSONNode["data"][i]["name"];
        }
    }

    public void EndGame()
    {
        Debug.Log("EndGame");
        StartGetResult();
    }

    public void StartGetResult()
    {
        string stringHash = session2+roomcode+"38"+dateTime+appSignature;
        encrypToken = MD5Encryp.Md5Sum(stringHash);
        WWWForm form = new WWWForm();
        form.AddField("session", session2);
        form.AddField("roomCode", roomcode);
        form.AddField("gameCode", "38");
        form.AddField("reqDateTime", dateTime);
        form.AddField("securityToken", encrypToken);
        // Uses the same endpoint and signature as the leaderboard poll, but the reply goes to
        // OnSuccessResult.
        StartCoroutine(Post(mainLink+"/mobile/lobby/getLeaderboard", form, OnSuccessResult));
    }
    void OnSuccessResult(string response, string data1)
    {
        if (String.IsNullOrEmpty(response))
            return;

        JSONNode jSONNode = JSON.Parse(response);

        for(int i=0; i<result.Length; i++)
        {
            result[i].SetActive(false);
        }

        for(int i=0; i<jSONNode["data"].Count; i++)
        {
            if(string.Compare(playerId, (string)jSONNode["data"][i]["name"]) == 0)
            {
                mainResult.SetActive(true);
                // Placements one to three each have their own object at the same index in result.
                if(i == 0)
                {
                    result[i].SetActive(true);
                }
                else if(i == 1)
                {
                    result[i].SetActive(true);
                }
                else if(i == 2)
                {
                    result[i].SetActive(true);
                }
                else
                {
                    // Any lower placement uses the fourth object plus a number, so a match at
                    // index 6 shows "7"; this needs result to hold at least four entries.
                    result[3].SetActive(true);
                    rankingResult.text = (i+1).ToString();
                }
            }
        }
    }

    public IEnumerator Post(string link, WWWForm form, OnRequestFinishedDelegate callback, string data = null)
    {
        using (UnityWebRequest www = UnityWebRequest.Post(link, form))
        {
            // Suspends the coroutine until the request finishes; the using block disposes of the
            // request afterwards.
            yield return www.SendWebRequest();

            // On failure the error is only logged and callback is never called, so the request
            // chain stops there.
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                callback(www.downloadHandler.text, data);
            }
        }
    }
}
