/*
 * Shows one selectable sprite per language. The sprite for the current locale is drawn at full
 * alpha and the others at half alpha. A click plays a button sound, moves the highlight with a
 * short scale bounce, and writes the chosen index back to LanguageManager, which then applies the
 * change. The order of arrLangSelection must match the integer values of the locale, because the
 * index is cast from the locale and mapped back to it.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

public class LangSelectionScript : MonoBehaviour
{
    int selectedIndex;
    GameAudioManager audioManager;
    public GameObject[] arrLangSelection;
    float transformSpeed = 0.2f;

    protected virtual void Awake()
    {
        audioManager = FindObjectOfType<GameAudioManager>();
    }

    protected virtual void Start()
    {

        selectedIndex = (int) ValbeTia.Utils.LanguageManager.Locale;

        for (int i = 0; i < arrLangSelection.Length; i++)
        {
            // Copies i so each click handler captures its own index; a lambda that captured the
            // for-loop variable directly would see its final value.
            int currentIndex = i;
            arrLangSelection[i].GetComponent<tk2dUIItem>().OnClick += (() => { ButtonTrigger(currentIndex); });
            // Every button is dimmed first and only the current locale's button is lit again; if
            // the locale's number is not a valid index, no button is lit.
            FadeOut(arrLangSelection[i]);
            if (i == selectedIndex)
            {
                FadeIn(arrLangSelection[i]);
            }
        }
    }

    protected virtual void ButtonTrigger(int index)
    {
        PlayGeneralButtonSfx();

        for (int i = 0; i < arrLangSelection.Length; i++)
        {
            FadeOut(arrLangSelection[i]);

            if (index == i)
            {
                FadeIn(arrLangSelection[i]);
            }
        }

        selectedIndex = index;
        ValbeTia.Utils.LanguageManager.Locale = ValbeTia.Utils.LanguageManager.GetLocaleCode(selectedIndex);
        ValbeTia.Utils.LanguageManager.Instance.ApplyChanges();
    }

    protected virtual void PlayGeneralButtonSfx()
    {
        if (audioManager != null)
        {
            audioManager.UIButtonSfx(audioManager.clip.buttonSfx);
        }
        else
        {
            // With no GameAudioManager in the scene, a SoundBox clip plays instead, using the
            // do-not-duck setting.
            UtilityBox.Singleton<SoundBox>.Instance.jackpotPanelSfx.jackpotTabSfx.PlaySfx(null,
                SoundDuckingSetting.DoNotDuck);
        }
    }

    protected virtual void FadeIn(GameObject obj)
    {
        obj.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        BounceEffect(obj);
    }

    protected virtual void FadeOut(GameObject obj)
    {
        obj.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
    }

    protected virtual void BounceEffect(GameObject obj)
    {
        // Grows to 1.5x over transformSpeed (0.2 s), then TransformObject receives obj and shrinks
        // it back to 1x over another 0.2 s, a 0.4 s bounce in all.
        LeanTween.scale(obj, new Vector3(1.5f, 1.5f, 1.5f), transformSpeed).setOnComplete(TransformObject, obj);
    }

    protected virtual void TransformObject(object obj)
    {
        LeanTween.scale((GameObject) obj, new Vector3(1f, 1f, 1f), transformSpeed);
    }
}
