/*
 * Coordinates three Evlevio_Card instances with a banner and a collect button. The first card to
 * finish opening scales the banner up from zero and shows the collect button. Releasing collect
 * flips all cards closed and hides both. The class also plays a sound clip on request and
 * registers with LanguageManager so the sound label follows the current locale.
 */
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;
using UnityEngine;

public class Evlevio_Controller_T2 : MonoBehaviour, ILanguageManager
{
    public Evlevio_Card card1;
    public Evlevio_Card card2;
    public Evlevio_Card card3;

    [Space(10)]
    public tk2dUIItem collectButton;
    public tk2dSprite banner;

    [Space(10)]
    public tk2dUIItem soundButton;
    public EasyFontTextMesh soundText;
    public AudioClip clip;

    private tk2dSprite[] sprite;

    void Start()
    {
        collectButton.gameObject.SetActive(false);
        banner.gameObject.SetActive(false);

        LanguageManager.Register(this);
        // Sets the label once at startup; later changes arrive through ChangeLanguage.
        soundText.Text = LanguageManager.CurrentLocaleData().testPlaySoundButton;

        collectButton.OnUp += () => { Reset(); };

        card1.onFlipOpenFinish += () => { ShowBanner(); };
        card2.onFlipOpenFinish += () => { ShowBanner(); };
        card3.onFlipOpenFinish += () => { ShowBanner(); };

        soundButton.OnUp += () => { SoundManager.Play(clip, false); };
    }

    public void ShowBanner()
    {
        // Stops the second and third card openings from restarting the banner tween.
        if (banner.gameObject.activeSelf) return;

        banner.gameObject.SetActive(true);
        banner.transform.localScale = Vector3.zero;
        LeanTween.scale(banner.gameObject, Vector3.one, .3f);
        collectButton.gameObject.SetActive(true);
    }

    public void Reset()
    {
        // FlipClose returns early for cards that are already closed, so unopened cards stay
        // untouched.
        card1.FlipClose();
        card2.FlipClose();
        card3.FlipClose();

        banner.gameObject.SetActive(false);
        collectButton.gameObject.SetActive(false);
    }

    public void ChangeLanguage(LanguageData data)
    {
        soundText.Text = data.testPlaySoundButton;
    }
}
