/*
 * Runs a three-card flip demo. Tapping a card fades it out and turns it 180° about Y, swapping in
 * the front sprite halfway through. When the turn ends, a child text counts up from 0 to 100 and a
 * congratulation word scales in, and the collect button appears once that scale finishes. The
 * collect button restores every card, the word and the button to their starting state. The class
 * also plays a test clip from a sound button and, once registered with LanguageManager, relabels
 * that button on language change.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Util;
using ValbeTia.Utils;

public class Controller_EllaTia_T2 : MonoBehaviour, ILanguageManager
{
    public GameObject[] cardList;
    public GameObject collectButton;

    public GameObject congraWord;

    public GameObject soundButton;
    public AudioClip testSound;
    Vector3 oriScale;

    // Use this for initialization
    void Awake()
    {
        // Hidden in Awake, so they are off before Start reads the word's scale and before any card
        // can be flipped.
        congraWord.SetActive(false);
        collectButton.SetActive(false);
    }
    void Start()
    {
        // Saved so EndGame can undo the elastic scale-up to (2, 2, 0) applied in
        // ActiveWordAndButton.
        oriScale = congraWord.transform.localScale;
        LanguageManager.Register(this);
        collectButton.GetComponent<tk2dUIItem>().OnDown += delegate
        {
            EndGame();
        };
        // Cards are wired by fixed index, so cardList needs at least three entries, each with a
        // tk2dUIItem.
        cardList[0].GetComponent<tk2dUIItem>().OnDown += delegate
        {
            FlipCard(0);
        };
        cardList[1].GetComponent<tk2dUIItem>().OnDown += delegate
        {
            FlipCard(1);
        };
        cardList[2].GetComponent<tk2dUIItem>().OnDown += delegate
        {
            FlipCard(2);
        };

        soundButton.GetComponent<tk2dUIItem>().OnDown += delegate
        {
            PlaySound();
        };
    }

    // Update is called once per frame
    void Update()
    {

    }

    void FlipCard(int cardNumber)
    {
        Debug.Log(cardNumber);

        // Alpha goes from 1 to 0 over 0.5 s, the same time the Y rotation below takes.
        LeanTween.value(cardList[cardNumber], new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), .5f).setOnUpdate((Color color) =>
        {
            cardList[cardNumber].GetComponent<tk2dSprite>().color = color;
        });

        LeanTween.rotateY(cardList[cardNumber], 180, .5f).setOnComplete(() =>
        {
            cardList[cardNumber].transform.GetChild (0).gameObject.SetActive(true);
            // Counts 0 to 100 over one second and truncates each frame's float, so 42.7 shows as
            // "42".
            LeanTween.value(cardList[cardNumber], 0, 100, 1.0f).setOnUpdate(a =>
            {
                cardList[cardNumber].transform.GetChild (0).GetComponent<EasyFontTextMesh>().Text = ((int)a).ToString();
            });
            ActiveWordAndButton();
        });

        // At 0.25 s, halfway through the 0.5 s turn, the sprite switches to its front face.
        LeanTween.delayedCall(.25f, delegate () { cardList[cardNumber].GetComponent<tk2dSprite>().SetSprite("card_front"); });
    }

    void ActiveWordAndButton()
    {
        congraWord.SetActive(true);
        // The collect button only becomes active after the scale tween completes.
        LeanTween.scale(congraWord, new Vector3(2, 2, 0), 1).setEase(LeanTweenType.easeInElastic).setOnComplete(() => { collectButton.SetActive(true); });
    }

    void EndGame()
    {

        for (int i = 0; i < cardList.Length; i++)
        {
            // Every card goes back to its back sprite, unit scale, zero rotation, hidden number
            // and full alpha, so it can be flipped again.
            cardList[i].GetComponent<tk2dSprite>().SetSprite("card_back");
            cardList[i].transform.localScale = new Vector3(1, 1, 1);
            cardList[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            cardList[i].transform.GetChild (0).gameObject.SetActive(false);
            cardList[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        }
        congraWord.transform.localScale = oriScale;
        congraWord.SetActive(false);

        collectButton.SetActive(false);
    }

    void PlaySound()
    {
        SoundManager.Play(testSound);
    }

    public void ChangeLanguage(LanguageData data)
    {
        Debug.Log("Asdasda");
        soundButton.transform.GetChild (0).GetComponent<EasyFontTextMesh> ().Text = data.testPlaySoundButton;
    }
}
