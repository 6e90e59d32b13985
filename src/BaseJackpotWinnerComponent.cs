/*
 * Shows jackpot winners for one tier at a time in a fixed set of ten rows. The winner lists arrive
 * through OnJackpotWinnerReceived and are stored by reference. They are drawn only when a tier
 * toggle changes and ShowWinnerList fills the rows. Next and previous buttons slide the content
 * between two preset horizontal positions. A countdown in Update, armed by StartJackpotUpdate or
 * UpdateJackpotComplete, restarts the status coroutine, keeping at most one instance of it
 * running.
 */
using OneSDK;
using OneSDK.Slot;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseJackpotWinnerComponent : SlotGameBehaviour
{
    public enum JackpotType
    {
        grand, major, minor, mini
    }

    public GameObject nextButton;
    public GameObject prevButton;
    public GameObject jackpotWinnerContent;
    /// <summary>
    /// Local X positions of the winner content. Index 0 is the first page and index 1 the second;
    /// paging reads only these two.
    /// </summary>
    public float[] pageArray;
    public Toggle grandButton;
    public Toggle majorButton;
    public Toggle minorButton;
    public Toggle miniButton;
    /// <summary>
    /// Row widgets. Start and ShowWinnerList touch indices 0 to 9, so at least ten are required.
    /// </summary>
    public JackpotWinnerObject[] jackpotWinnerObjects;
    public GameObject titleGrand;
    public GameObject titleMajor;
    public GameObject titleMinor;
    public GameObject titleMini;

    [Header("Configuration")]
    public bool isDebug = false;

    private string hostUrl;
    private string sessionId;
    private string postGetJackpotStatusData;
    private string rawStringData;
    private string rawJsonData;
    private int client;
    private string slotId;
    private int status;
    private int timeStamp;

    /// <summary>
    /// Countdown value, in seconds, for Update. It is armed only through StartJackpotUpdate or
    /// UpdateJackpotComplete.
    /// </summary>
    public float jackpotUpdateIntervalSeconds = 15;
    protected float jackpotUpdateTimer = 0;

    [Header("Categorized Data")]
    protected List<string> miniAmount;
    protected List<string> miniPlayer;
    protected List<string> miniDate;
    protected List<string> miniTime;
    protected List<string> miniSlotID;

    public bool getJackpotDetails;
    public bool nextPage;

    protected bool doJackpotUpdate;
    protected Coroutine getJackpotStatusInfoCo;

    #region Hide and show panel properties

    protected bool inGrand = false;
    protected bool inMajor = false;
    protected bool inMinor = false;
    protected bool inMini = false;
    protected bool inJackpotList = false;

    #endregion

    #region Get Jackpot winner data

    protected List<JackpotWinnerData> _grandWinnerList = new List<JackpotWinnerData>();
    protected List<JackpotWinnerData> _majorWinnerList = new List<JackpotWinnerData>();
    protected List<JackpotWinnerData> _minorWinnerList = new List<JackpotWinnerData>();
    protected List<JackpotWinnerData> _miniWinnerList = new List<JackpotWinnerData>();

    #endregion


    private void Start()
    {
        nextButton.GetComponent<Button>().onClick.AddListener(() => JackpotWinnerPanelPaging("next"));
        prevButton.GetComponent<Button>().onClick.AddListener(() => JackpotWinnerPanelPaging("prev"));

        grandButton.onValueChanged.AddListener(ChangeGrandCategory);
        majorButton.onValueChanged.AddListener(ChangeMajorCategory);
        minorButton.onValueChanged.AddListener(ChangeMinorCategory);
        miniButton.onValueChanged.AddListener(ChangeMiniCategory);

        // Starts with all ten rows hidden until a tier is chosen.
        for (int i = 0; i < 10; i++)
        {
            jackpotWinnerObjects[i].IsVisible = false;
        }
    }

    public override void OnJackpotWinnerReceived(List<JackpotWinnerData> grandWinnerList, List<JackpotWinnerData> majorWinnerList, List<JackpotWinnerData> minorWinnerList, List<JackpotWinnerData> miniWinnerList)
    {
        // Keeps the references only. Rows are redrawn on the next tier toggle change, not here.
        _grandWinnerList = grandWinnerList;
        _majorWinnerList = majorWinnerList;
        _minorWinnerList = minorWinnerList;
        _miniWinnerList = miniWinnerList;
    }

    private void ChangeGrandCategory(bool isOn)
    {
        // isOn is not checked, so turning a toggle off also redraws that tier's list.
        ShowWinnerList(_grandWinnerList, JackpotType.grand);
    }

    private void ChangeMajorCategory(bool isOn)
    {
        ShowWinnerList(_majorWinnerList, JackpotType.major);
    }

    private void ChangeMinorCategory(bool isOn)
    {
        ShowWinnerList(_minorWinnerList, JackpotType.minor);
    }

    private void ChangeMiniCategory(bool isOn)
    {
        ShowWinnerList(_miniWinnerList, JackpotType.mini);
    }

    private void JackpotWinnerPanelPaging(string type)
    {
        // Tweens the content over 0.5 s and shows only the button that leads to the other page.
        // Any other string does nothing.
        if (type == "next")
        {
            LeanTween.moveLocalX(jackpotWinnerContent, pageArray[1], 0.5f);
            nextButton.SetActive(false);
            prevButton.SetActive(true);
        }
        else if (type == "prev")
        {
            LeanTween.moveLocalX(jackpotWinnerContent, pageArray[0], 0.5f);
            prevButton.SetActive(false);
            nextButton.SetActive(true);
        }
    }

    // Update is called once per frame
    protected void Update()
    {
        // Counts down only while armed. When it reaches zero it disarms, stops any running status
        // coroutine and starts a new one, so at most one instance runs.
        if (doJackpotUpdate)
        {
            jackpotUpdateTimer -= Time.deltaTime;
            if (jackpotUpdateTimer <= 0)
            {
                doJackpotUpdate = false;

                if (getJackpotStatusInfoCo != null)
                {
                    StopCoroutine(getJackpotStatusInfoCo);
                }
                getJackpotStatusInfoCo = StartCoroutine(GetJackpotStatusInfo());
            }
        }
    }

    protected void UpdateJackpotComplete(float nextUpdateDelay)
    {
        // Re-arms the countdown, so the next status request starts nextUpdateDelay seconds from
        // now.
        jackpotUpdateTimer = nextUpdateDelay;
        doJackpotUpdate = true;
    }

    protected virtual void StartJackpotUpdate()
    {
        // First request one second after arming.
        jackpotUpdateTimer = 1;
        doJackpotUpdate = true;
    }

    public IEnumerator GetJackpotStatusInfo(float delay = 0)
    {
        yield return new WaitForSeconds(delay);
    }

    public bool isWinnerAvailable()
    {
        // True only with five or more mini winners; an exactly-four list counts as unavailable.
        bool isAvailable = _miniWinnerList.Count > 4;

        if (isAvailable == false || isDebug)
        {
            Debug.Log("is Jackpot Showing (Mini List > 4) ?" + isAvailable + " mini has: " + _miniWinnerList.Count);
        }

        return isAvailable;
    }

    public DateTime ToDateTime(DateTime target, long timestamp)
    {
        // Uses only target's Kind. It counts timestamp seconds from the Unix epoch base shifted to
        // 08:00, so timestamp 0 gives 08:00 on the epoch day and 3600 gives 09:00.
        return (new DateTime(1970, 1, 1,8, 0, 0, target.Kind).AddSeconds(timestamp));
    }

    public void ShowWinnerList(List<JackpotWinnerData> jackpotWinnerDataList, JackpotType jackpotType)
    {
        Debug.LogWarning("Jackpot Type: " + jackpotType);
        // Index of the tier (grand 0, major 1, minor 2, mini 3), passed with each row index to
        // SetWinnerCrown.
        int changeColorTextCounter = -1;
        switch (jackpotType)
        {
            case JackpotType.grand:
                // Only the chosen tier's flag is set here; the other tiers' flags are left as they
                // were.
                inGrand = true;
                changeColorTextCounter = 0;
                break;
            case JackpotType.major:
                inMajor = true;
                changeColorTextCounter = 1;
                break;
            case JackpotType.minor:
                inMinor = true;
                changeColorTextCounter = 2;
                break;
            case JackpotType.mini:
                inMini = true;
                changeColorTextCounter = 3;
                break;
        }

        //Set all the winner rows to not visible, since we'll allow to set the visibility by adding data for the respective fields.
        for (int i = 0; i < 10; i++)
        {
            jackpotWinnerObjects[i].IsVisible = false;
        }


        // Every entry is shown, up to the 10 rows. Entries beyond the 10th are not shown.
        for (int i = 0; i < Math.Min(jackpotWinnerDataList.Count, 10); i++)
        {
            jackpotWinnerObjects[i].IsVisible = true;
            var jwObject = jackpotWinnerObjects[i];

            jwObject.SetWinnerCrown(i, changeColorTextCounter);
            jwObject.SetData(jackpotWinnerDataList[i].amount, jackpotWinnerDataList[i].playerName, jackpotWinnerDataList[i].date, jackpotWinnerDataList[i].time, jackpotWinnerDataList[i].slotId);
        }
    }
}
