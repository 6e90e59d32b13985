/*
 * Drives a three-card reveal. A click on a card rotates it with LeanTween, fades its back out and
 * counts its text up from 0 to the matching num entry. After the third reveal the collect button
 * appears. Collecting scales the congrats banner in, and three seconds later ResetValues turns
 * every card face-down and hides the button again. Click handlers are attached in OnEnable and
 * detached in OnDisable, and LanguageManager registration lets ChangeLanguage relabel the sound
 * button.
 */
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using UnityEngine;

public class Controller : MonoBehaviour, ILanguageManager
{
	public GameObject collectButton;
	public GameObject buttonText;

	public GameObject soundButton;

	public GameObject[] cardsText;
	public GameObject[] cards;
	public GameObject congratsBanner;

	/// <summary>
	/// num and cardsText are indexed in parallel with cards, and OnEnable uses cards 0 to 2, so
	/// each array needs at least three entries.
	/// </summary>
	public int[] num;
	/// <summary>
	/// Counts reveals since the last reset; the collect button shows once it reaches 3.
	/// </summary>
	int counter;

	public AudioClip testSfx;

	void Awake()
	{
		ResetValues();
		LanguageManager.Register(this);
	}

	void OnEnable()
	{
        collectButton.GetComponent<tk2dUIItem>().OnClick += Collect;
        cards[0].GetComponent<tk2dUIItem>().OnClick += RevealCard0;
        cards[1].GetComponent<tk2dUIItem>().OnClick += RevealCard1;
        cards[2].GetComponent<tk2dUIItem>().OnClick += RevealCard2;
		soundButton.GetComponent<tk2dUIItem>().OnClick += PlaySound;
	}

	void OnDisable()
	{
		collectButton.GetComponent<tk2dUIItem>().OnClick -= Collect;
		cards[0].GetComponent<tk2dUIItem>().OnClick -= RevealCard0;
		cards[1].GetComponent<tk2dUIItem>().OnClick -= RevealCard1;
		cards[2].GetComponent<tk2dUIItem>().OnClick -= RevealCard2;
		soundButton.GetComponent<tk2dUIItem>().OnClick -= PlaySound;
	}

	private void RevealCard0() { RevealCard(0); }
	private void RevealCard1() { RevealCard(1); }
	private void RevealCard2() { RevealCard(2); }

	void PlaySound()
	{
		SoundManager.PlaySFX(testSfx, false);
	}

	void ResetValues()
	{
		counter = 0;
		// A Y scale of 0 hides the banner until Collect tweens it to full size.
		congratsBanner.transform.localScale = new Vector3(1, 0, 1);
		for (int x = 0; x < cards.Length; ++x)
		{
			cardsText[x].GetComponent<EasyFontTextMesh>().Text = 0.ToString();
			cards[x].GetComponent<tk2dUIItem>().GetComponent<tk2dSprite>().SetSprite("card_back");
			cards[x].GetComponent<tk2dUIItem>().enabled = true;
			cards[x].transform.localRotation = Quaternion.Euler(0,0,0);
			cards[x].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			cardsText[x].gameObject.SetActive(false);
		}
		collectButton.gameObject.SetActive(false);
		buttonText.gameObject.SetActive(false);
	}

	void RevealCard(int i)
	{
		// The text appears and counts up only after the one second rotation ends, while the
		// delayed call below swaps the front sprite at 0.5 s, the halfway point.
		LeanTween.rotateLocal(cards[i], new Vector3(0, 180, 0), 1f).setOnComplete(() =>
		{
			cardsText[i].gameObject.SetActive(true);
			LeanTween.value(cards[i], new Color(1,1,1,1), new Color(1, 1, 1, 0), 1f).setOnUpdate((Color color) =>
			{
				cards[i].GetComponent<tk2dSprite>().color = color;
			});

			LeanTween.value(cardsText[i], 0, num[i], 1f).setOnUpdate((float val) =>
			{
				// The format adds group separators and always prints at least one digit, so 1234.6
				// shows as 1,235.
				cardsText[i].GetComponent<EasyFontTextMesh>().Text = val.ToString("###,###,###,##0");
			});
		});
		LeanTween.delayedCall(cards[i], 0.5f, () =>
		{
			cards[i].GetComponent<tk2dUIItem>().GetComponent<tk2dSprite>().SetSprite("card_front");
		});
		// Disabling the item blocks further clicks on this card, so each card adds to counter once
		// per round.
		cards[i].GetComponent<tk2dUIItem>().enabled = false;

		counter += 1;
		if (counter >= 3)
		{
			collectButton.gameObject.SetActive(true);
			buttonText.gameObject.SetActive(true);
		}
	}

	void Collect()
	{
		LeanTween.scale(congratsBanner, new Vector3(1, 1, 1), 1f);
		// The three second delay keeps the banner visible for two seconds after its one second
		// scale-in ends.
		LeanTween.delayedCall(congratsBanner, 3, () =>
		{
			ResetValues();
		});
	}
	
	void Start()
	{
		collectButton.gameObject.SetActive(false);
		buttonText.gameObject.SetActive(false);
	}

	public void ChangeLanguage(LanguageData manager)
	{
		soundButton.transform.Find("SoundButtonText").GetComponent<EasyFontTextMesh>().Text = manager.testPlaySoundButton;
	}
}
