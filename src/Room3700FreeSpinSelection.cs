/*
 * Runs the free-spin selection screen. Enabling it resets the view. A spin click asks the spin
 * manager for a pre-free-spin result, and the manager's OnPreFreeSpinResponse event, subscribed in
 * Start, returns the chosen type and the coin total. That response builds the result symbols and
 * starts a chain of LeanTween delayed calls. The calls swap the looping reel for the result row,
 * activate the frame, show the matching result object and finally reveal the start button. With
 * the default delays, the frame activates 7.5 s after the response and the start button appears
 * 9.5 s after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

public class Room3700FreeSpinSelection : MonoBehaviour, ILanguageManager
{
	public GameObject[] randomSymbol;
	public List<GameObject> symbolObj;
	/// <summary>
	/// Shuffled order of the six symbol indices, as returned by RandomPosition in Random.
	/// </summary>
	public List<int> randomPos;

	public GameObject[] bgDeco;
	public GameObject[] freespinResultObj;

	public GameObject symbolParent, loopSymbol, spinBtn, startBtn, frame, wordingObj, amountObj;

	/// <summary>
	/// Index into both randomSymbol and freespinResultObj, set from the response as freeType minus
	/// 5.
	/// </summary>
	private int freespinResult;

	public int maxObject = 12;

	public float delayResultDisplay = 3.5f;
	public float delaySpinBtn = 3.5f;
	public float delayStartBtn = 2f;
	public float delayFrameActive = 4f;

	Room3700SpinManager spinManager;

	/// <summary>
	/// Lets Reset skip the intro sound on its first call.
	/// </summary>
	private bool isFirst = false;
	/// <summary>
	/// Blocks repeated spin clicks until DoPreSpinResponse clears it.
	/// </summary>
	bool isClick;
	/// <summary>
	/// Set by ClickSpin and cleared by StartSpin. The delayed loop sound only starts if the
	/// response has not arrived within 2.59 s.
	/// </summary>
	bool checkSound;

	void Awake()
	{
		LanguageManager.Register(this);
	}

	void Start()
	{
		spinManager = FindObjectOfType<Room3700SpinManager>();
		if(spinManager != null)
		{
			spinManager.OnPreFreeSpinResponse += DoPreSpinResponse;
		}

		startBtn.SetActive(false);
	}

	/// <summary>
	/// Instantiates two rows of six symbols under symbolParent and appends them to symbolObj. The
	/// first row follows the shuffled order. The second row forces the freespinResult symbol into
	/// its third slot, and its other slots take randomPos[randomPos[n]] with n counting up from 0.
	/// If freespinResult is not among 0 to 5, resultIndex stays 0.
	/// </summary>
	public void Random()
	{
		randomPos = RandomPosition(new List<int>() { 0,1,2,3,4,5});
		int resultIndex = 0;

		for(int i = 0; i < randomPos.Count; i++)
		{
			GameObject obj = Instantiate(randomSymbol[randomPos[i]], symbolParent.transform);

			if(randomPos[i] == freespinResult)
			{
				resultIndex = i;
			}

			symbolObj.Add(obj);
		}

		int nextIndex = 0;

		for(int i = 0; i < randomPos.Count; i++)
		{
			int index = 0;
			// The third slot uses resultIndex, so randomPos[resultIndex] equals freespinResult.
			// For example, with randomPos {0,3,5,1,4,2} and a result of 5, resultIndex is 2 and
			// the slot shows symbol 5.
			if(i == 2)
			{
				index = resultIndex;
			}
			else
			{
				index = randomPos[nextIndex];
				nextIndex++;
			}

			GameObject obj = Instantiate(randomSymbol[randomPos[index]], symbolParent.transform);

			symbolObj.Add(obj);
		}
	}

	/// <summary>
	/// Each position j from 1 upward swaps with a random index in [j, Count), because Range on ints
	/// excludes its upper bound.
	/// </summary>
	public List<int> RandomPosition(List<int> obj)
	{
		List<int> i = new List<int>(obj);
		i = obj;
		for(int j = 1; j < i.Count; j++)
		{
			int temp = i[j];
			int randomIndex = UnityEngine.Random.Range(j, i.Count);
			i[j] = i[randomIndex];
			i[randomIndex] = temp;
		}
		return i;
	}

	/// <summary>
	/// Destroys the previous round's symbols and clears the list, since Random only appends. It
	/// also hides the result objects and puts the looping reel back at its start position, with the
	/// spin button, frame and result row hidden.
	/// </summary>
	public void Reset()
	{
		for(int i = 0; i < symbolObj.Count; i++)
		{
			Destroy(symbolObj[i]);
		}

		for(int i = 0; i < freespinResultObj.Length; i++)
		{
			freespinResultObj[i].SetActive(false);
		}

		symbolObj.Clear();

		wordingObj.SetActive(true);

		loopSymbol.SetActive(true);
		loopSymbol.transform.localPosition = new Vector3(-59, 0, 0);

		spinBtn.SetActive(false);
		frame.SetActive(false);
		symbolParent.SetActive(false);

		if(isFirst == true)
		GameAudioManager.instance.PlayMultiSfx(GameAudioManager.GetInstance<Room3700AudioManager>().freeSpinIntroSfx, GameAudioManager.instance.asMultiSource, false);
		isFirst = true;
	}

	/// <summary>
	/// Sends the pre-free-spin request and starts the looping reel and decorations with isResult
	/// false. The answer comes back through DoPreSpinResponse.
	/// </summary>
	public void ClickSpin()
	{
		if(isClick == true)
		{
			return;
		}
		isClick = true;

		spinBtn.SetActive(false);

		wordingObj.GetComponent<Animator>().Play("goodluck");

		spinManager.DoPreFreeSpin();

		loopSymbol.GetComponent<Animator>().Play("Start");
		loopSymbol.GetComponent<Animator>().SetBool("isResult", false);

		for(int i = 0; i < bgDeco.Length; i++)
		{
			bgDeco[i].GetComponent<Animator>().Play("Start");
			bgDeco[i].GetComponent<Animator>().SetBool("isResult", false);
		}

		frame.SetActive(true);
		GameAudioManager.instance.PlayMultiSfx(GameAudioManager.GetInstance<Room3700AudioManager>().freeSpinSelectionSfx[0], GameAudioManager.instance.asMultiSource, false);

		checkSound = true;
		LeanTween.delayedCall(loopSymbol, 2.59f, () =>
		{
			if(checkSound == true)
			{
				GameAudioManager.instance.PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().freeSpinSelectionSfx[1], GameAudioManager.GetInstance<Room3700AudioManager>().asLoopFreeSpinSpining, true);
			}
        });
	}

	public void DoPreSpinResponse(int freeType,long totalCoinsWin)
	{
        isClick = false;
        spinBtn.SetActive(false);

		Debug.Log("Get Pre Free Spin Response : " + freeType);
		// For example, freeType 7 gives result index 2. The value must fall inside
		// freespinResultObj.
		freespinResult = freeType - 5;
		// This format prints 0 as "0" and 1234567 as "1,234,567".
		amountObj.GetComponent<tk2dTextMesh>().text = totalCoinsWin.ToString("###,###,###,##0");

        // The symbols must exist before StartSpin schedules symbolParent to appear.
        Random();
		StartSpin();
	}

	public void StartSpin()
	{
        loopSymbol.GetComponent<Animator>().SetBool("isResult", true);

		for(int i = 0; i < bgDeco.Length; i++)
		{
			bgDeco[i].GetComponent<Animator>().SetBool("isResult", true);
		}

        checkSound = false;
        // One second after the response, the loop sound stops and the stop effect plays.
        LeanTween.delayedCall(loopSymbol, 1f, () =>
        {
            GameAudioManager.GetInstance<Room3700AudioManager>().StopFreeSpinLoop();
            GameAudioManager.instance.PlayMultiSfx(GameAudioManager.GetInstance<Room3700AudioManager>().freeSpinSelectionSfx[2], GameAudioManager.instance.asMultiSource, false);
        });

        // After delayResultDisplay (3.5 s by default), the looping reel is hidden and the result
        // row and decorations play EnableResult.
        LeanTween.delayedCall(loopSymbol, delayResultDisplay, () =>
		{
			loopSymbol.SetActive(false);

			symbolParent.SetActive(true);
			symbolParent.GetComponent<Animator>().Play("EnableResult");

			for(int i = 0; i < bgDeco.Length; i++)
			{
				bgDeco[i].GetComponent<Animator>().Play("EnableResult");
			}
		});

		LeanTween.delayedCall(frame, delayResultDisplay + delayFrameActive, () =>
		{
			GameAudioManager.instance.PlayMultiSfx(GameAudioManager.GetInstance<Room3700AudioManager>().freeSpinSelectionSfx[3], GameAudioManager.instance.asMultiSource, false);
			frame.GetComponent<Animator>().Play("Active");

			StartDisplayResult();

			SM_TopUIBarManager.Instance.UpdateUserBalance(-long.MaxValue);
		});
	}

	public void StartDisplayResult()
	{
		wordingObj.SetActive(false);

		if(freespinResultObj.Length > 0)
		{
			// Only Length > 0 is checked, so freespinResult must be a valid index.
			freespinResultObj[freespinResult].SetActive(true);
		}

		// With the defaults, the start button appears 9.5 s after the response.
		LeanTween.delayedCall(startBtn, delayStartBtn, () =>
		{
			startBtn.SetActive(true);
		});
	}

	public void ClickStart()
	{

	}

	public void OnEnable()
	{
		Reset();

		// Removing listeners first keeps repeated enables from registering ClickSpin more than
		// once.
		spinBtn.GetComponent<Button>().onClick.RemoveAllListeners();
		spinBtn.GetComponent<Button>().onClick.AddListener(ClickSpin);
	}

	public void OnDisable()
	{
		startBtn.SetActive(false);
	}

	public void ChangeLanguage(LanguageData data)
	{
		// Only EN and CN change the start sprite. Any other locale keeps the current one.
		if(data.localeCode == LocaleCode.EN)
		{
			startBtn.GetComponent<tk2dSprite>().SetSprite("FreeSpinStart");
		}
		else if(data.localeCode == LocaleCode.CN)
		{
			startBtn.GetComponent<tk2dSprite>().SetSprite("FreeSpinStart_CN");

		}
    }
}
