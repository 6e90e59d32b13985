/*
 * Gives a slot-reel jackpot symbol its pass or fail look and plays its fade and blink once the
 * reel stops. Awake loads the shared scriptable objects and base material from Resources when they
 * are missing, then builds three static materials that every instance shares. A live-instance
 * count decides when those shared materials are dropped. StartRandomizingSymbol picks the material
 * for each spin, and OnReelStopped copies the current material into a per-instance fade material.
 * It then re-calls itself every frame through PlayFadeAnimation until the fade ends, while
 * PlayBlinkingAnimation arms the emissive blink that Update drives.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class VVJackpotSymbolMaterialHandler : MonoBehaviour
    {
        public static float HighlightEmmisivePower = 3f;
        public static float OpacityValueOnEnded = 0.7f;
        public static float FadeAnimationDurtaion = 0.2f;
        public static float BlinkingAnimationDuration = 1.5f;

        [SerializeField]
        private MeshRenderer m_SymbolObjectMeshRenderer;

        public static JackpotSymbolSO WinningSymbolData;
        public static JackpotSymbolSO LosingSymbolData;
        public static Material BaseMaterialForSymbols;

        public AnimationCurve BlinkingCurve;

        private static Material m_NormalWinningSymbol;
        private static Material m_NormalLosingSymbol;
        private static Material m_HighlightedWinningSymbol;

        private static int RandomizeSeedIncremental = 0;

        private static int m_LiveInstanceCount = 0;

        private Material m_FadeMaterial;

        private float m_FadeAccumulator = 0f;

        private float m_BlinkAccumulator = 0f;

        private bool bWantsToBlink = false;

        [SerializeField]
        private bool bIsRelevantSymbol = false;

        private bool bWinningSymbol = false;

        private void Awake()
        {
            // Paired with the decrement in ClearData, this count must fall back to zero before the
            // shared materials are cleared.
            m_LiveInstanceCount++;
            bool bResourceValidationResult = true;
            bool bMaterialValidationResult = true;

            bResourceValidationResult &= WinningSymbolData != null;
            bResourceValidationResult &= LosingSymbolData != null;
            bResourceValidationResult &= BaseMaterialForSymbols != null;

            // Shared materials are built only when missing. ClearData on the last destroyed instance
            // nulls them, so the next Awake rebuilds them.
            bMaterialValidationResult &= m_NormalWinningSymbol != null;
            bMaterialValidationResult &= m_NormalLosingSymbol != null;
            bMaterialValidationResult &= m_HighlightedWinningSymbol != null;
            if (!bResourceValidationResult)
            {
                // Reloads all three even when only one is missing.
                LoadResources();
            }
            if (!bMaterialValidationResult)
            {
                // Init returns without building anything when the base material could not be
                // loaded, so the shared materials stay null.
                Init();
            }

            if (m_SymbolObjectMeshRenderer == null)
            {
                m_SymbolObjectMeshRenderer = GetComponent<MeshRenderer>();
            }

            StartRandomizingSymbol();
        }

        private void OnDestroy()
        {
            ClearData();
        }

        private void Update()
        {
            if (bWantsToBlink)
            {
                // The flag is computed before the accumulator advances, so one more frame runs
                // after the time passes the duration; with 1.5 s, that last frame evaluates the
                // curve at 1.
                bWantsToBlink = m_BlinkAccumulator <= BlinkingAnimationDuration;
                float fEmmisivePower = BlinkingCurve.Evaluate(Mathf.Min(m_BlinkAccumulator / BlinkingAnimationDuration, 1f));
                m_SymbolObjectMeshRenderer.material.SetFloat("_EmmisiveStrength", fEmmisivePower);
                m_BlinkAccumulator += Time.deltaTime;
            }
        }
        private void LoadResources()
        {
            WinningSymbolData = Resources.Load<JackpotSymbolSO>("ScriptableObjects/VVJackpotPassSymbol");
            LosingSymbolData = Resources.Load<JackpotSymbolSO>("ScriptableObjects/VVJackpotFailSymbol");
            BaseMaterialForSymbols = Resources.Load<Material>("Shader/M_JackpotSymbol");
        }

        private void Init()
        {
            if (BaseMaterialForSymbols == null)
            {
                return;
            }

            m_NormalWinningSymbol = new Material(BaseMaterialForSymbols);
            m_NormalWinningSymbol.name = "Wining Symbol Material";
            // Init reads SymbolTexture from both scriptable objects, so both must be loaded before
            // it runs.
            m_NormalWinningSymbol.SetTexture("_SymbolTexture", WinningSymbolData.SymbolTexture);

            m_NormalLosingSymbol = new Material(BaseMaterialForSymbols);
            m_NormalLosingSymbol.name = "Losing Symbol Material";
            m_NormalLosingSymbol.SetTexture("_SymbolTexture", LosingSymbolData.SymbolTexture);

            m_HighlightedWinningSymbol = new Material(BaseMaterialForSymbols);
            m_HighlightedWinningSymbol.name = "Highlighted Symbol Material";
            m_HighlightedWinningSymbol.SetFloat("_EmmisiveStrength", HighlightEmmisivePower);
        }

        private void ClearData()
        {
            if (m_FadeMaterial != null)
            {
                // The per-instance fade copy is destroyed with its owner, while the shared static
                // materials are only nulled.
                Destroy(m_FadeMaterial);
            }
            // Drops the shared references once the last instance is gone.
            m_LiveInstanceCount--;
            if (m_LiveInstanceCount > 0)
            {
                return;
            }
            m_NormalWinningSymbol = null;
            m_NormalLosingSymbol = null;
            m_HighlightedWinningSymbol = null;
        }

        public void Reset()
        {
            StartRandomizingSymbol();

            // Clears the blink and fade timers so the next reel stop replays both animations from
            // the start.
            bWantsToBlink = false;
            m_FadeAccumulator = 0f;
            m_BlinkAccumulator = 0f;
        }

        public void StartRandomizingSymbol()
        {
            // A relevant symbol is always reset to the losing material, and only a direct
            // ChangeMaterialTo(true) makes it a winner.
            if (bIsRelevantSymbol)
            {
                ChangeMaterialTo(false);
                return;
            }
            
            // Random.Range with int arguments returns 0 to 99, so values 50 to 99 give a winning
            // symbol, an even split.
            int nRandomizedValue = Mathf.RoundToInt(Random.Range(0, 100));
            bWinningSymbol = nRandomizedValue >= 50;

            ChangeMaterialTo(bWinningSymbol);

            RandomizeSeedIncremental++;
        }

        public void ChangeMaterialTo(bool bWin)
        {
            bWinningSymbol = bWin;
            // Keeps bWinningSymbol in step with the shown material, which OnReelStopped and
            // PlayBlinkingAnimation both read.
            m_SymbolObjectMeshRenderer.material = bWin ? m_NormalWinningSymbol : m_NormalLosingSymbol;
        }

        public void OnReelStopped()
        {
            // A new fade copy is made only when none exists or the renderer shows another
            // material; after the first call the renderer holds m_FadeMaterial, so the per-frame
            // re-calls reuse it instead of allocating.
            if (m_FadeMaterial == null || m_SymbolObjectMeshRenderer.sharedMaterial != m_FadeMaterial)
            {
                if (m_FadeMaterial != null)
                {
                    Destroy(m_FadeMaterial);
                }
                m_FadeMaterial = new Material(m_SymbolObjectMeshRenderer.sharedMaterial);
            }
            Material highlightedMaterial = m_FadeMaterial;
            // Winning relevant symbols and all non-relevant symbols get the fade copy, while a
            // losing relevant symbol keeps its current material untouched.
            if (bWinningSymbol && bIsRelevantSymbol)
            {
                m_SymbolObjectMeshRenderer.material = highlightedMaterial;
                PlayFadeAnimation();
            }
            else if(bIsRelevantSymbol)
            {
                return;
            }
            else
            {
                m_SymbolObjectMeshRenderer.material = highlightedMaterial;
                PlayFadeAnimation();
            }
        }

        public float PlayBlinkingAnimation()
        {
            bWantsToBlink = bWinningSymbol;
            // Returns how long the caller should wait: 1.5 s for a winning symbol, otherwise 0.1
            // s.
            return bWantsToBlink ? BlinkingAnimationDuration : 0.1f;
        }

        private void PlayFadeAnimation()
        {
            // fScale is taken before the accumulator advances, so the first call applies opacity 1
            // and emissive 2; with a 0.2 s duration and 0.02 s frames, fScale reaches 1 after ten
            // steps and the loop stops.
            float fScale = Mathf.Min(1f, m_FadeAccumulator / FadeAnimationDurtaion);
            if (fScale >= 1f)
            {
                return;
            }
            m_FadeAccumulator += Time.deltaTime;

            // A winning relevant symbol advances the timer once but is never re-invoked, so it
            // stays at full opacity.
            if (bWinningSymbol && bIsRelevantSymbol)
            {
                // don't fade
                return;
            }

            m_SymbolObjectMeshRenderer.material.SetFloat("_Opacity", Mathf.Lerp(1f, OpacityValueOnEnded, fScale));
            m_SymbolObjectMeshRenderer.material.SetFloat("_EmmisiveStrength", Mathf.Lerp(2f, 1f, fScale));

            // Re-enters OnReelStopped about one frame later, which calls back here and continues
            // the fade until fScale reaches 1.
            this.Invoke("OnReelStopped", Time.deltaTime);
        }
    }

}
