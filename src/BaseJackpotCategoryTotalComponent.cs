/*
 * Keeps the four jackpot tier values and the total jackpot from the latest jackpot status and
 * writes them into optional text objects. A toggle and a button show or hide the panel through
 * Animator "Show" and "Hide" states. Each jackpot status goes through UpdateAllJackpot into
 * Recalculate, and so does each show. The per-tier arrays and the interpolation helpers ease
 * displayed numbers from a start value toward a target over time, using animation curves, a
 * fall-back step rate and a separate linear ease for the total bet.
 */
using OneSDK;
using OneSDK.StarterPack;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;

public class BaseJackpotCategoryTotalComponent : SlotGameBehaviour
{
    #region Inspector Settings
    /// <summary>
    /// Root of the panel. The toggle and the jackpot button both drive _isShow, and each updates
    /// the other.
    /// </summary>
    [SerializeField]
    private GameObject _base;
    [SerializeField]
    private Toggle _toggleButton;
    [SerializeField]
    private Button jackpotButton;

    [SerializeField]
    private GameObject textGrand;
    [SerializeField]
    private GameObject textMajor;
    [SerializeField]
    private GameObject textMinor;
    [SerializeField]
    private GameObject textMini;
    [SerializeField]
    private GameObject textTotalJackpot;
    #endregion

    /// <summary>
    /// Set by ShowUI to the last requested visibility.
    /// </summary>
    protected bool inTopJackpot = false;
    /// <summary>
    /// Size of every per-tier array created in Awake; indices 0 to 3 are the four tiers.
    /// </summary>
    private int jackpotLength = 4;
    private bool firstCalculate = false;
    /// <summary>
    /// Length in seconds of one curve-driven ease. UpdateAllJackpot resets it to zero on the
    /// first-receive path.
    /// </summary>
    private float jumpingNumberUpdateDuration = 0;
    private bool playingJumpingNumber;
    private float totalBetUpdateTimer;
    private float totalBetUpdateDuration = 1f;
    private double totalBetFrom;
    private double displayTotalBet = 0;
    /// <summary>
    /// Smallest change per second a tier's displayed value may move. Smaller curve steps switch to
    /// a steady step of this size.
    /// </summary>
    private float minUpdateRate = 1f;
    private float jumpingNumberUpdateTimer = 0;
    /// <summary>
    /// Window in seconds during which the previous frame's value is blended back in by
    /// UpdateDisplayJackpotWithTimeCurve.
    /// </summary>
    private float jumpingNumberDropDuration = 2f;
    private float firstCalculateUpdateDuration = 2f;
    /// <summary>
    /// Target of the total-bet ease; -1 until a target is set.
    /// </summary>
    private double totalBetTo = -1;
    private double[] lastIterationDisplayJackpot;
    private double[] displayJackpotFrom;
    private double[] displayJackpotTo;
    private bool[] useMinUpdateRate;
    private double[] currentDisplayJackpot;
    private bool firstReceive = false;
    private BaseTopPanelMainView topBar;
    public AnimationCurve updateCurve;
    private AnimationCurve entryCurve;

    private bool _isShow = true;

    private JackpotData _jackpotRetrievedData;

    private long _grand;
    private long _major;
    private long _minor;
    private long _mini;
    private double _totalJackpot;

    #region UnityEvents
    protected virtual void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so re-enabling the object never
        // stacks duplicate handlers. RemoveAllListeners drops only listeners added from script, so
        // listeners set in the inspector stay.
        _toggleButton.onValueChanged.AddListener(TopJackpotPress);
        jackpotButton.onClick.AddListener(TopJackpotImagePress);
    }

    protected virtual void OnDisable()
    {
        _toggleButton.onValueChanged.RemoveAllListeners();
        jackpotButton.onClick.RemoveAllListeners();
    }

    protected virtual void Awake()
    {
        // Every per-tier array gets jackpotLength entries, so index 0 to 3 is valid in the update
        // helpers.
        lastIterationDisplayJackpot = new double[jackpotLength];
        displayJackpotFrom = new double[jackpotLength];
        displayJackpotTo = new double[jackpotLength];
        useMinUpdateRate = new bool[jackpotLength];
        currentDisplayJackpot = new double[jackpotLength];

        for (int i = 0; i < jackpotLength; i++)
        {
            lastIterationDisplayJackpot[i] = 0;
            displayJackpotFrom[i] = 0;
            displayJackpotTo[i] = 0;
            useMinUpdateRate[i] = false;
            currentDisplayJackpot[i] = 0;
        }
    }

    protected virtual void Start()
    {
        DisplayJackpotDiamondForServer();
    }

    private void Update()
    {
       
    }

    private void UpdateDisplayTotalBet()
    {
        // Linear ease from totalBetFrom to totalBetTo. The timer is clamped so the last frame
        // lands exactly on the target. For example, from 100 to 200 over 1 s, a timer of 0.5 gives
        // 150. Once the timer reaches the duration, nothing changes until the timer is reset.
        if (totalBetUpdateTimer < totalBetUpdateDuration)
        {
            totalBetUpdateTimer += Time.deltaTime;

            if (totalBetUpdateTimer > totalBetUpdateDuration)
            {
                totalBetUpdateTimer = totalBetUpdateDuration;
            }

            displayTotalBet = totalBetFrom + (totalBetUpdateTimer / totalBetUpdateDuration) * (totalBetTo - totalBetFrom);
        }
    }

    private void UpdateDisplayJackpotonOnFirstCalculate(int index)
    {
        // Entry ease over firstCalculateUpdateDuration (2 s), shaped by entryCurve. With from 0,
        // to 1000, timer 1 s and a linear curve, the result is 500.
        currentDisplayJackpot[index] = displayJackpotFrom[index] + (entryCurve.Evaluate((jumpingNumberUpdateTimer / firstCalculateUpdateDuration))
            * (displayJackpotTo[index] - displayJackpotFrom[index]));
    }

    private void UpdateDisplayJackpotWithTimeCurve(int index)
    {
        // Curve-shaped position between from and to at timer divided by
        // jumpingNumberUpdateDuration.
        double calculatedDisplayJackpot = displayJackpotFrom[index] + (updateCurve.Evaluate((jumpingNumberUpdateTimer / jumpingNumberUpdateDuration))
            * (displayJackpotTo[index] - displayJackpotFrom[index]));

        // During the first jumpingNumberDropDuration seconds, a share of the gap between the
        // previous value and the start is added, and that share grows with the timer. For example,
        // last 1000, from 900 and timer 1 s over 2 s add 100 × 0.5 = 50.
        if (lastIterationDisplayJackpot[index] != displayJackpotFrom[index] && jumpingNumberUpdateTimer < jumpingNumberDropDuration)
        {
            calculatedDisplayJackpot += (lastIterationDisplayJackpot[index] - displayJackpotFrom[index]) * (jumpingNumberUpdateTimer / jumpingNumberDropDuration);
        }

        // If the curve would move the number less than minUpdateRate × deltaTime this frame, the
        // tier is flagged and moved by the fixed step instead, so slow curve tails do not stall.
        if (Mathf.Abs((float)(currentDisplayJackpot[index] - calculatedDisplayJackpot)) < (minUpdateRate * Time.deltaTime))
        {
            useMinUpdateRate[index] = true;
            UpdateDisplayJackpotWithMinUpdateRate(index);
        }
        else
        {
            currentDisplayJackpot[index] = calculatedDisplayJackpot;
        }
    }

    private void UpdateDisplayJackpotWithMinUpdateRate(int index)
    {
        // Steps the value toward the target by minUpdateRate × deltaTime in either direction.
        if (currentDisplayJackpot[index] > (displayJackpotTo[index]))
        {
            currentDisplayJackpot[index] -= (minUpdateRate * Time.deltaTime);
        }
        else if (currentDisplayJackpot[index] < (displayJackpotTo[index]))
        {
            currentDisplayJackpot[index] += (minUpdateRate * Time.deltaTime);
        }

        // Snaps to the exact target once the whole-number parts match. For example, 100.3 against
        // a target of 100.9 both truncate to 100 and snap, so the step cannot overshoot back and
        // forth.
        if ((long)currentDisplayJackpot[index] == (long)displayJackpotTo[index])
        {
            currentDisplayJackpot[index] = displayJackpotTo[index];
        }
    }

    #endregion

    public void TopJackpotImagePress()
    {
        // Setting isOn fires the toggle's onValueChanged when the value changes, which runs
        // TopJackpotPress with the same value. ShowUI therefore runs again with the same
        // visibility.
        _isShow = !_isShow;
        DisplayJackpotPanel(_isShow);
        _toggleButton.isOn = _isShow;
    }
    public void TopJackpotPress(bool isOn)
    {
        _isShow = isOn;
        DisplayJackpotPanel(isOn);
    }

    private void DisplayJackpotPanel(bool isOn)
    {
        if (isOn)
        {
            ShowUI(true);
        }
        else
        {
            ShowUI(false);
        }
    }
    
    public virtual void ShowUI(bool boolean)
    {
        if (boolean)
        {
            // Needs an Animator on this GameObject with states named "Show" and "Hide". Showing
            // also rewrites the texts from the stored values.
            gameObject.GetComponent<Animator>().Play("Show");
            Recalculate(_totalJackpot);
        }
        else
        {
            gameObject.GetComponent<Animator>().Play("Hide");
        }

        inTopJackpot = boolean;
    }
    
    public virtual void UpdateAllJackpot()
    {
        // When firstReceive is set, it is cleared here, so this branch runs once per setting. It
        // forces the panel open and zeroes jumpingNumberUpdateDuration.
        if (firstReceive)
        {
            firstReceive = false;
            ShowUI(true);
            jumpingNumberUpdateDuration = 0f;
        }

        Recalculate(_totalJackpot);
    }
    
    /// <summary>
    /// Stores every tier and the total whatever isAvailable says, then refreshes the display
    /// through UpdateAllJackpot.
    /// </summary>
    public override void OnJackpotStatus(bool isAvailable, JackpotData jackpotData)
    {
        _jackpotRetrievedData = jackpotData;
        _grand = jackpotData.Grand;
        _major = jackpotData.Major;
        _minor = jackpotData.Minor;
        _mini = jackpotData.Mini;
        _totalJackpot = jackpotData.TotalJackpot;

        Debug.LogWarning("Grand: " + _grand + " Major: " + _major + " Minor: " + _minor + " Mini: " + _mini + " Total: " + _totalJackpot);

        UpdateAllJackpot();
    }
    
    protected virtual void Recalculate(double totalBet)
    {
        // Each text object is optional and skipped when unassigned. An assigned one must carry a
        // UI Text component.
        if (textGrand != null)
        {
            // The custom format groups digits and always prints at least one digit, so 0 gives "0"
            // and 1234567 gives "1,234,567" with the current culture's separator.
            textGrand.GetComponent<UnityEngine.UI.Text>().text = _grand.ToString("###,###,###,##0");
        }
        if (textMajor != null)
        {
            textMajor.GetComponent<UnityEngine.UI.Text>().text = _major.ToString("###,###,###,##0");
        }
        if (textMinor != null)
        {
            textMinor.GetComponent<UnityEngine.UI.Text>().text = _minor.ToString("###,###,###,##0");
        }
        if (textMini != null)
        {
            textMini.GetComponent<UnityEngine.UI.Text>().text = _mini.ToString("###,###,###,##0");
        }
        if (textTotalJackpot != null)
        {
            // _totalJackpot is a double, and the format has no decimal places, so it is rounded to
            // a whole number. For example, 1234.6 shows as "1,235".
            textTotalJackpot.GetComponent<UnityEngine.UI.Text>().text = _totalJackpot.ToString("###,###,###,##0");
        }
    }

    private void DisplayJackpotDiamondForServer(){
    }
}
