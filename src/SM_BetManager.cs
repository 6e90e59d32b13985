/*
 * Keeps the player's line bet as an index (betList) into the line-bet values the slot machine
 * supplies, and moves it up or down, wrapping at both ends, when the add and remove buttons are
 * clicked. When the machine signals it is ready, the values are loaded and the index is matched to
 * the line bet already held in the spin manager's slot data. Each accepted click writes the chosen
 * value back to that slot data, refreshes the bet text and asks the spin manager to recompute the
 * total bet. Clicks are ignored while a spin, check or respin is running or auto spin is
 * available.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;

public class SM_BetManager : MonoBehaviour
{
    protected bool inSpinning = false;
    protected bool inChecking = false;
	/// <summary>
	/// Although typed long, this is an index into _lineBetArray, kept within 0 to Length - 1 by the
	/// add and remove handlers.
	/// </summary>
	[ReadOnly][SerializeField]protected long betList;
	
	public GameObject slotMachineAddBetButton;
	public GameObject slotMachineRemoveBetButton;
	public AudioClip[] lineBetSfx;

	protected tk2dUIItem addBetButton;
	protected tk2dUIItem removeBetButton;
	
	public GameObject textBet;
	
	protected SlotMachineCore currentSlotMachine;
	protected SpinManager spinManager;
	protected GameAudioManager audioManager;
	
	private static SM_BetManager instance = null;

	/// <summary>
	/// Looks up the first SM_BetManager in the scene on first access and caches it; it stays null
	/// if none exists.
	/// </summary>
	public static SM_BetManager Instance
	{ 
		get { 
			if(instance == null) { 
                instance = FindObjectOfType(typeof(SM_BetManager)) as SM_BetManager; 
			} 
			return instance; 
		}
	}
	
	public long betManagerBetList 
	{ 
		get { 
			return betList; 
		}
		set { 
			betList = value; 
		}
	}

	[ReadOnly][SerializeField]protected int[] _lineBetArray;
	public int[] LineBetArray
	{
		get { return _lineBetArray; }

	}

	/// <summary>
	/// The button components must be cached here, because OnEnable subscribes to their OnClick and
	/// Unity runs Awake first; both button objects must carry a tk2dUIItem.
	/// </summary>
	private void Awake()
	{
		addBetButton = slotMachineAddBetButton.GetComponent<tk2dUIItem>();
		removeBetButton = slotMachineRemoveBetButton.GetComponent<tk2dUIItem>();
		
		currentSlotMachine = FindObjectOfType<SlotMachineCore>();
		spinManager = FindObjectOfType<SpinManager>();
        audioManager = FindObjectOfType<GameAudioManager>();
	}

	void OnEnable()
	{
		SlotMachineEvent.OnSlotMachineReadyEvent += OnSlotMachineReadyHandler;
		addBetButton.OnClick += AddGameBet;
		removeBetButton.OnClick += RemoveGameBet;
	}
	void OnDisable()
	{
		// Unsubscribing mirrors OnEnable, so a disabled manager no longer reacts to clicks or to
		// the ready event.
		SlotMachineEvent.OnSlotMachineReadyEvent -= OnSlotMachineReadyHandler;
		addBetButton.OnClick -= AddGameBet;
		removeBetButton.OnClick -= RemoveGameBet;
	}
	
	void OnSlotMachineReadyHandler(SlotMachineCore slotMachineCore)
	{
		// If the stored line bet matches no value in the array, betList keeps its previous index.
		_lineBetArray = slotMachineCore.LineBetValues();
		var selectedLineBet = spinManager.slotdata.lineBet;
		
        CheckLineBetListNumber(selectedLineBet);
    }

	public virtual void AddGameBet()
	{
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {

            StartCoroutine(PressEffect(slotMachineAddBetButton));
            // Wraps from the top to the bottom: with values {1, 2, 5}, index 2 goes to 0; any
            // lower index is incremented.
            if (betList == (_lineBetArray.Length - 1))
            {
                betList = 0;
                PlayLineBetSFX(0);
            }
            else
            {
                betList++;
                // Plays the sound whose index equals the new betList, so step i plays sound i.
                for (int i = 1; i <= (_lineBetArray.Length - 1); i++)
                {
                    if (betList == i)
                    {
                        PlayLineBetSFX(i);
                    }
                }

            }
            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
	}

    /// <summary>
    /// Uses GameAudioManager when present; otherwise lineBetSfx[param] plays, so lineBetSfx then
    /// needs at least as many clips as there are line-bet values.
    /// </summary>
    private void PlayLineBetSFX(int param)
    {
        if (audioManager != null)
        {
            audioManager.LineBetSfx(param);
        }
        else
        {
            lineBetSfx[param].PlaySfx();
        }
    }

    public virtual void RemoveGameBet()
	{
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            StartCoroutine(PressEffect(slotMachineRemoveBetButton));
            // Wraps from the bottom to the top: with three values, index 0 goes to 2 and plays the
            // top sound.
            if (betList == 0)
            {
                PlayLineBetSFX(_lineBetArray.Length - 1);
                betList = (_lineBetArray.Length - 1);
            }
            else
            {
                betList--;
                for (int i = 0; i <= (_lineBetArray.Length - 1); i++)
                {
                    if (betList == i)
                    {
                        PlayLineBetSFX(i);
                    }
                }

            }
            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
	}

	/// <summary>
	/// Derives the line bet as totalBet / betValue / number of lines, then looks it up: for example
	/// 500 / 10 / 25 gives 2, so betList becomes the index holding 2. With no match, betList is
	/// left as it was; a duplicate value resolves to its last index.
	/// </summary>
	public void UpdateTotalBetIndex(int totalBet)
	{
		var numOfLine = currentSlotMachine.LineDefinition().Length;
		var valueOfBet = spinManager.slotdata.betValue;

		for (int i = 0; i < _lineBetArray.Length; i++)
		{
			if (_lineBetArray[i] == (totalBet / valueOfBet / numOfLine))
			{
				betList = i;
			}
		}
        VerifyButtonState();

    }

    /// <summary>
    /// Resets both buttons to lit and enabled, then dims and disables remove at index 0, or add at
    /// the last index.
    /// </summary>
    private void VerifyButtonState()
    {
        slotMachineRemoveBetButton.GetComponent<tk2dSprite>().color = IsDim(false);
        slotMachineAddBetButton.GetComponent<tk2dSprite>().color = IsDim(false);
        slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
        slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = true;


        if (betList <= 0)
        {
            slotMachineRemoveBetButton.GetComponent<tk2dSprite>().color = IsDim();
            slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = false;
        }
        else if (betList >= (_lineBetArray.Length - 1))
        {
            slotMachineAddBetButton.GetComponent<tk2dSprite>().color = IsDim();
            slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;
        }
    }

	private void CheckLineBetListNumber(long lineBet)
	{
		for (int i = 0; i < _lineBetArray.Length; i++)
		{
			if (lineBet == _lineBetArray[i])
			{
				// The loop does not stop at a match, so for duplicate values the last index wins.
				betList = i;
			}
		}
	}

    /// <summary>
    /// Greys the pressed button for 0.1 seconds, then returns it to full white.
    /// </summary>
    protected virtual IEnumerator PressEffect(GameObject PressObject)
    {
        PressObject.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        yield return new WaitForSeconds(0.1f);
        PressObject.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Returns half grey for a dimmed button and full white otherwise.
    /// </summary>
    protected Color IsDim(bool dim = true)
    {
        return dim ? new Color(0.5f, 0.5f, 0.5f, 1.0f) : new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
}
