/*
 * Shows a large overlay symbol over the reels, running a timed fade-in, hold and fade-out. Start
 * caches each overlay's child sprite renderers and hides the overlays. PlayColossalSymbol picks an
 * overlay by symbol id and layout, and stores it in the target fields. Update advances a shared
 * timer and fades those target fields through SetAlpha. Start must run before any play call, and
 * GetTotalAnimationTion returns the same total length Update uses, so callers can wait for the
 * whole effect.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room2400MegaSymbol : MonoBehaviour
{
    /// <summary>
    /// Symbol id and layout that are played when the test flag is ticked.
    /// </summary>
    public int symbolCode;
    public MegaSymbolPattern pattern;

    /// <summary>
    /// Setting this true replays symbolCode/pattern on the next frame; Update clears it so it fires
    /// once.
    /// </summary>
    public bool test;

    [System.Serializable]
    public class ColossalSymbol
    {
        public int symbolId;
        public float animationDuration;
        public AudioClip sfx;

        /// <summary>
        /// One object per layout, indexed by the integer value of MegaSymbolPattern, so its length
        /// must cover every pattern that will be requested.
        /// </summary>
        public GameObject[] symbolOfSize;

        [HideInInspector]
        public SpriteRenderer[][] spriteRenderers;
    }

    public enum MegaSymbolPattern
    {
        /// <summary>
        /// Enum order matters: values are cast to int to index symbolOfSize and spriteRenderers.
        /// </summary>
        _4x5,
        _4x4_Left,
        _4x4_Right,
        _4x3_Left,
        _4x3_Mid,
        _4x3_Right
    }

    [Space(10)] public float fadeInTime = 0.2f;
    /// <summary>
    /// Negative by default, so the fade-out begins 0.2s before animationDuration ends.
    /// </summary>
    public float animationExtendTime = -0.2f;
    public float fadeOutTime = 0.5f;

    [Space(10)] public ColossalSymbol[] symbol;

    float targetAnimationDuration;
    bool isPlaying;
    /// <summary>
    /// Seconds since the current play started; PlayColossalSymbol resets it to 0.
    /// </summary>
    float timer;
    Color fadingColor;

    GameObject targetSymbol;
    Animator targetAnimator;
    CanvasGroup targetCanversGroup;
    SpriteRenderer[] targetSpriteRenderers;

    AnimationCurve curve;
    Room2400AudioManager audioManager;

    // Use this for initialization
    void Start ()
    {
        // Update evaluates this curve to map normalized fade progress to alpha.
        curve = CommonFunction.CreateAnimationCurve(0, 0);
        audioManager = FindObjectOfType<Room2400AudioManager>();

        for (int i = 0; i < symbol.Length; i++)
        {
            symbol[i].spriteRenderers = new SpriteRenderer[symbol[i].symbolOfSize.Length][];

            for (int j = 0; j < symbol[i].symbolOfSize.Length; j++)
            {
                symbol[i].spriteRenderers[j] = symbol[i].symbolOfSize[j].GetComponentsInChildren<SpriteRenderer>();

                symbol[i].symbolOfSize[j].SetActive(false);
            }
            
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (test)
        {
            test = false;

            PlayColossalSymbol(symbolCode, pattern);
        }

        if (isPlaying)
        {
            timer += Time.deltaTime;

            // Phases by elapsed time, e.g. fadeIn 0.2, duration 2, extend -0.2, fadeOut 0.5: after
            // 2.5s it ends, after 2.0s it fades out, up to 0.2s it fades in; between 0.2 and 2.0
            // alpha is left as it is.
            if (timer > fadeInTime + targetAnimationDuration + animationExtendTime + fadeOutTime)
            {
                isPlaying = false;
                targetSymbol.SetActive(false);

                // Alpha goes back to 1 after hiding so the next play does not start from a faded
                // state.
                SetAlpha(1);
            }
            else if (timer > fadeInTime + targetAnimationDuration + animationExtendTime)
            {
                // The Animator is switched off for the fade-out; PlayColossalSymbol re-enables it
                // on the next play.
                targetAnimator.enabled = false;

                // The argument falls from 1 to 0 across fadeOutTime, e.g. 0.25s into a 0.5s fade
                // gives 0.5.
                SetAlpha(curve.Evaluate(1 - (timer - fadeInTime - targetAnimationDuration - animationExtendTime) / fadeOutTime));
            }
            else if (timer <= fadeInTime)
            {
                // Rises from 0 to 1 over fadeInTime, e.g. timer 0.1 with fadeInTime 0.2 gives 0.5.
                SetAlpha(curve.Evaluate(timer / fadeInTime));
            }
        }
    }

    public void PlayColossalSymbol(int symbolCode, MegaSymbolPattern pattern)
    {
        int symbolIndex = GetSymbolIndex(symbolCode);

        // An unknown id is logged and leaves any running play untouched.
        if (symbolIndex < 0)
        {
            Debug.LogError("Invalid symbolCode : " + symbolCode);
            return;
        }

        if (isPlaying)
        {
            targetSymbol.SetActive(false);
        }

        targetAnimationDuration = symbol[symbolIndex].animationDuration;

        targetSymbol = symbol[symbolIndex].symbolOfSize[(int)pattern];
        targetAnimator = targetSymbol.GetComponent<Animator>();
        targetAnimator.enabled = true;
        targetCanversGroup = targetSymbol.GetComponent<CanvasGroup>();

        targetSpriteRenderers = symbol[symbolIndex].spriteRenderers[(int)pattern];

        timer = 0;
        isPlaying = true;

        // Starts at 0.01 rather than 0 because SetAlpha only recolours renderers whose alpha is
        // above 0. A zero would exclude them from every later fade.
        SetAlpha(0.01f);

        targetSymbol.SetActive(true);

        if (symbol[symbolIndex].sfx != null)
            audioManager.PlaySfx(symbol[symbolIndex].sfx, null, false);
    }

    public float GetTotalAnimationTion(int symbolCode)
    {
        int symbolIndex = GetSymbolIndex(symbolCode);

        if (symbolIndex < 0)
        {
            Debug.LogError("Invalid symbolCode : " + symbolCode);
            return 0;
        }

        // Same sum that Update uses as the end time.
        return fadeInTime + symbol[symbolIndex].animationDuration + animationExtendTime + fadeOutTime;
    }

    /// <summary>
    /// Linear scan that returns the first matching index, or -1.
    /// </summary>
    int GetSymbolIndex(int symbolCode)
    {
        int symbolIndex = -1;

        for (int i = 0; i < symbol.Length; i++)
        {
            if(symbol[i].symbolId == symbolCode)
            {
                symbolIndex = i;
                break;
            }
        }

        return symbolIndex;
    }

    void SetAlpha(float alpha)
    {
        // Renderers get white with the new alpha, replacing any tint. Only renderers that are
        // currently visible are changed, so ones that start transparent stay hidden.
        fadingColor = new Color(1, 1, 1, alpha);

        targetCanversGroup.alpha = alpha;

        for (int i = 0; i < targetSpriteRenderers.Length; i++)
        {
            if (targetSpriteRenderers[i].color.a > 0)
            {
                targetSpriteRenderers[i].color = fadingColor;
            }
        }
    }
}
