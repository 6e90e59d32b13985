/*
 * Runs a four-option pick screen that starts hidden and non-interactive. OnSelectUI fades it in or
 * out. The first accepted button press plays that option's sound, click effect and animation, then
 * raises ChooseSide with the option's value 3.8 s later. Buttons 0 to 3 report values 5 to 8, and
 * every per-option array is indexed by value minus 5, so audioClip, clickEffectObject and animator
 * must list options in button order. While enabled, the panel follows the shared interactable
 * event, and the language manager swaps its language objects and button art.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room2400FsChooseUI : MonoBehaviour, ILanguageManager
{
    /// <summary>
    /// Raised with 5, 6, 7 or 8, never with a button index, and only after the 3.8 s delay in
    /// ConfirmChoose.
    /// </summary>
    public event Action<int> ChooseSide;
    public GameObject stoneHolder;
    public tk2dSpriteAnimator[] animator;
    public GameObject[] selectButton;
    public GameObject[] clickEffectObject;
    public AudioClip[] audioClip;

    public GameObject[] englishObject;
    public GameObject[] chineseObject;
    public Sprite englishButton;
    public Sprite chineseButton;

    /// <summary>
    /// Holds one tk2dSprite per animator in the same order, filled in Awake so fades can set their
    /// alpha together with the CanvasGroup.
    /// </summary>
    private tk2dSprite[] sprite;
    private SpriteUtility spriteutility;
    private GameAudioManager audioManager;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Set by the first accepted press and cleared only when OnSelectUI(true) opens the panel
    /// again, so one choice is taken per showing.
    /// </summary>
    private bool hadSelect;

    private void OnEnable()
    {
        ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnSetCanvasGroupInteractable += SetCanvasGroupInteractable;
    }

    private void OnDisable()
    {
        ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnSetCanvasGroupInteractable -= SetCanvasGroupInteractable;
    }

    void Awake()
    {
        gameObject.transform.localPosition = Vector3.zero;
        stoneHolder.SetActive(false);
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();

        for (int i = 0; i < clickEffectObject.Length; i++)
        {
            clickEffectObject[i].SetActive(false);
        }
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0;

        // Sprites start fully transparent to match the CanvasGroup alpha of 0, and SetAlphaValue
        // later raises both in step.
        sprite = new tk2dSprite[animator.Length];
        for (int i = 0; i < sprite.Length; i++)
        {
            sprite[i] = animator[i].GetComponent<tk2dSprite>();
            sprite[i].color = new Color(1, 1, 1, 0);
        }
    }

    void Start()
    {
        selectButton[0].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { ConfirmChoose(5); });
        selectButton[1].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { ConfirmChoose(6); });
        selectButton[2].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { ConfirmChoose(7); });
        selectButton[3].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { ConfirmChoose(8); });

        audioManager = FindObjectOfType<GameAudioManager>();
        ValbeTia.Utils.LanguageManager.Register(this);
    }

    public void OnSelectUI(bool onUi)
    {
        if (onUi)
        {
            hadSelect = false;
            for (int i = 0; i < clickEffectObject.Length; i++)
            {
                clickEffectObject[i].SetActive(false);
            }

            for (int i = 0; i < animator.Length; i++)
            {
                // Idle clips are named by number from 201, so animator 0 plays "201" and animator
                // 3 plays "204".
                animator[i].Play((201 + i).ToString());
            }

            SetAlphaValue(this.gameObject, 0f, 1f, 0.1f, onUi);
        }

        else
        {
            SetAlphaValue(this.gameObject, 1f, 0f, 0.1f, onUi);
        }
    }

    /// <summary>
    /// Applies the tweened alpha each frame to the CanvasGroup on go and to every cached sprite.
    /// Interactivity and the stone holder change only when the tween completes, so clicks stay
    /// blocked during a fade-in and stay live during a fade-out.
    /// </summary>
    public void SetAlphaValue(GameObject go, float from, float to, float time, bool onUi)
    {
        LeanTween.value(go, from, to, time).setOnUpdate((float value) =>
        {
            go.GetComponent<CanvasGroup>().alpha = value;
            for (int i = 0; i < sprite.Length; i++)
            {
                sprite[i].color = new Color(1, 1, 1, value);
            }

        }).setOnComplete(() =>
        {
            canvasGroup.interactable = onUi;
            canvasGroup.blocksRaycasts = onUi;

            stoneHolder.SetActive(onUi);
        });
    }

    public void ChangeLanguage(LanguageData data)
    {
        for (int i = 0; i < englishObject.Length; i++)
        {
            englishObject[i].SetActive(data.localeCode == LocaleCode.EN);
        }

        for (int i = 0; i < chineseObject.Length; i++)
        {
            chineseObject[i].SetActive(data.localeCode == LocaleCode.CN);
        }

        for (int i = 0; i < selectButton.Length; i++)
        {
            selectButton[i].GetComponent<UnityEngine.UI.Image>().sprite = data.localeCode == LocaleCode.EN ? englishButton : chineseButton;
        }
    }

    void ConfirmChoose(int indexSelected)
    {
        if (hadSelect) return;
        hadSelect = true;

        // Value minus 5 turns the reported value back into the array slot, e.g. 7 becomes 2. The
        // clip name is 196 plus the value, so 7 plays "203-Animate", matching that slot's idle
        // clip "203".
        audioManager.PlaySfx(audioClip[indexSelected - 5]);
        clickEffectObject[indexSelected - 5].SetActive(true);
        animator[indexSelected - 5].Play((196 + indexSelected) + "-Animate");

        this.DelayCall(3.8f, () =>
        {
            if (ChooseSide != null)
            {
                ChooseSide(indexSelected);
            }
        });
    }

    /// <summary>
    /// Handles the shared interactable event, fetching or adding a CanvasGroup when none is cached
    /// yet. It changes only interactable, leaving blocksRaycasts and alpha as they are.
    /// </summary>
    public void SetCanvasGroupInteractable(bool interactable)
    {
        if (canvasGroup == null)
        {
            canvasGroup = base.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = base.gameObject.AddComponent<CanvasGroup>();
            }
        }
        canvasGroup.interactable = interactable;
    }
}
