/*
 * Shows a panel of pickable options, fades it in and out, and reports the first option the player
 * clicks through the ChooseSide event. Awake caches each option's parts and hides everything, and
 * Start wires each button to ConfirmChoose with that button's index. OnSelectUI(true) clears the
 * dim layers, plays idle animations and fades in; input only turns on when the fade completes.
 * ConfirmChoose accepts one pick per showing, guarded by hadSelect, which OnSelectUI(true) clears.
 * While the panel is enabled, SlotMachineEvent can also toggle its interactability.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

public class Room3100ChooseFreeSpin : MonoBehaviour
{
    /// <summary>
    /// Raised with the index into option of the chosen entry, at most once per showing.
    /// </summary>
    public event Action<int> ChooseSide;
    private int selectedIndex;
    public GameObject[] option;
    public AudioClip[] audioClip;
    private Button[] selectButton;
    private tk2dSpriteAnimator[] animator;
    private tk2dSprite[] sprite;
    private tk2dTextMesh[] text;
    private Image[] dimLayer;
    private SpriteUtility spriteutility;
    private GameAudioManager audioManager;
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Set by the first accepted click and cleared when the panel is shown again; later clicks in
    /// between are ignored.
    /// </summary>
    private bool hadSelect;
    #region Event
    void OnEnable()
    {
        SlotMachineEvent.OnSetCanvasGroupInteractable += SetCanvasGroupInteractable;
    }

    void OnDisable()
    {
        SlotMachineEvent.OnSetCanvasGroupInteractable -= SetCanvasGroupInteractable;
    }
    #endregion
    void Awake()
    {
        // The cached arrays are indexed like option. Each option needs a child named "symbol" with
        // a tk2dSpriteAnimator and tk2dSprite, and a child named "DimLayer" with an Image. It also
        // needs a tk2dTextMesh and a Button below it.
        animator = new tk2dSpriteAnimator[option.Length];
        sprite = new tk2dSprite[option.Length];
        text = new tk2dTextMesh[option.Length];
        selectButton = new Button[option.Length];
        dimLayer = new Image[option.Length];
        
        for (int i = 0; i < option.Length; i++)
        {
            animator [i] = option [i].transform.Find ("symbol").GetComponent<tk2dSpriteAnimator> ();
            sprite [i] = animator [i].GetComponent<tk2dSprite> ();
            // Sprites and text start fully transparent; SetAlphaValue raises them together with
            // the canvas group alpha.
            sprite [i].color = new Color (1f, 1f, 1f, 0f);
            text [i] = option [i].GetComponentInChildren<tk2dTextMesh> ();
            text [i].color = new Color (1f, 1f, 1f, 0f);
            selectButton [i] = option [i].GetComponentInChildren<Button> ();
            dimLayer [i] = option [i].transform.Find ("DimLayer").GetComponent<Image> ();
            dimLayer [i].color = new Color (1f, 1f, 1f, 0f);
        }
        
        transform.localPosition = Vector3.zero;
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        // Starts invisible and unclickable, so nothing can be chosen before OnSelectUI(true).
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0f;
    }
    void Start()
    {
        for (int i = 0; i < selectButton.Length; i++)
        {
            // A C# for loop shares one variable, so the local copy gives each listener its own
            // index instead of the final value of i.
            int index = i;
            selectButton[i].onClick.AddListener(() => ConfirmChoose(index));
        }
        audioManager = FindObjectOfType<GameAudioManager>();
    }
    public void OnSelectUI(bool onUi)
    {
        if (onUi)
        {
            
            hadSelect = false;
            for(int i = 0; i < dimLayer.Length;i++) {dimLayer[i].color = new Color (1f, 1f, 1f, 0f);}
            for (int i = 0; i < animator.Length; i++)
            {
                // Idle clips are numbered from 201: option 0 plays "201", option 1 plays "202",
                // and so on.
                animator[i].Play((201 + i).ToString());
            }

            SetAlphaValue(gameObject, 0f, 1f, 0.1f, onUi);
            // Switches the background music to the popup track from the Room3100AudioManager
            // instance.
            GameAudioManager.instance.baseAudio.asBGM.clip = GameAudioManager.GetInstance<Room3100AudioManager>().popUpBGM;
            GameAudioManager.instance.baseAudio.asBGM.Play();
        }
        else
        {
            // Hiding fades out over 0.1 s, and completion then turns off clicks and raycast
            // blocking.
            SetAlphaValue(gameObject, 1f, 0f, 0.1f,onUi);
        }
    }
    public void SetAlphaValue(GameObject go, float from, float to, float time, bool onUi)
    {
        // The CanvasGroup alpha on go and every sprite and text colour follow one tweened value.
        // Completion sets input on the cached canvasGroup.
        LeanTween.value(go, from, to, time).setOnUpdate(value =>
        {
            go.GetComponent<CanvasGroup>().alpha = value;
            for(int q = 0; q < sprite.Length; q++)
                sprite[q].color = new Color(1,1,1,value);
            for(int w = 0; w < text.Length; w++)
                text[w].color = new Color(1,1,1,value);
            }).setOnComplete(() =>
        {
            canvasGroup.interactable = onUi;
            canvasGroup.blocksRaycasts = onUi;
        });
    }
    void ConfirmChoose(int indexSelected)
    {
        if(hadSelect) return;
        hadSelect = true;
        audioManager.PlaySfx (audioClip[indexSelected], null, false);
        // The chosen option plays "<number>-Animate"; for example, index 2 plays "203-Animate".
        animator [indexSelected].Play (201 + indexSelected + "-Animate");
        for (int j = 0; j < dimLayer.Length; j++)
        { 
            if (j != indexSelected)
                dimLayer [j].TweenAlpha (0f, 0.7f, 0.5f, 0f);
        }
        if (ChooseSide != null)
            ChooseSide(indexSelected);
    }
    public void SetCanvasGroupInteractable(bool interactable)
    {
        // Falls back to finding, or else adding, a CanvasGroup when none is cached; only
        // interactable is changed, not raycast blocking.
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
            
            if (canvasGroup == null)
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        canvasGroup.interactable = interactable;
    }
}
