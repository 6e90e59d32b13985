// Project class (was missing): the shared part of the P-server jackpot games (pick one, flip three, wheel): the pieces, the server's result drawn onto them, the progression bar and the win.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public partial class JackpotGameManagerV2 : ILanguageManager
    {
        /// <summary>
        /// The one of four values that belongs to the tier.
        /// </summary>
        private static T ByTier<T>(CollectableType type, T grand, T major, T minor, T mini)
        {
            // Any tier other than Grand, Major or Minor, Mini included, falls to the default
            // branch and gets the mini value.
            switch (type)
            {
                case CollectableType.Grand:
                    return grand;
                case CollectableType.Major:
                    return major;
                case CollectableType.Minor:
                    return minor;
                default:
                    return mini;
            }
        }

        /// <summary>
        /// One piece of the board: the cover that is clicked, the tier it reveals and its effect.
        /// </summary>
        [Serializable]
        public class GameSpaceObject
        {
            /// <summary>
            /// clickable is the cover the player presses, which hides on reveal; collectable is the
            /// art shown underneath; effect is turned on with it; hasClicked blocks a second press
            /// on the same piece.
            /// </summary>
            public GameObject clickable;
            public GameObject collectable;
            public GameObject effect;
            public Button buttonComponent;
            public bool hasClicked;
            /// <summary>
            /// SetupSelection reads this from the cover's CanvasGroup or Image, and
            /// ResetSelectionObject writes it back, so a dimmed cover starts the next board at its
            /// own alpha.
            /// </summary>
            public float defaultClickableAlpha = 1f;
        }

        /// <summary>
        /// The art of each jackpot tier (one set per language).
        /// </summary>
        [Serializable]
        public class CollectableSprite
        {
            public Sprite grandSprite;
            public Sprite majorSprite;
            public Sprite minorSprite;
            public Sprite miniSprite;

            public Sprite shineGrandSprite;
            public Sprite shineMajorSprite;
            public Sprite shineMinorSprite;
            public Sprite shineMiniSprite;

            /// <summary>
            /// Effect prefabs: GetEffect hands one to UpdateProgressionBar, which clones it at the
            /// filled progression slot.
            /// </summary>
            public GameObject grandEffect;
            public GameObject majorEffect;
            public GameObject minorEffect;
            public GameObject miniEffect;

            public Sprite GetSprite(CollectableType type)
            {
                return ByTier(type, grandSprite, majorSprite, minorSprite, miniSprite);
            }

            public Sprite GetShineSprite(CollectableType type)
            {
                return ByTier(type, shineGrandSprite, shineMajorSprite, shineMinorSprite, shineMiniSprite);
            }

            public GameObject GetEffect(CollectableType type)
            {
                return ByTier(type, grandEffect, majorEffect, minorEffect, miniEffect);
            }
        }

        /// <summary>
        /// The slots of each tier on the progression bar, filled one by one as the tier is revealed.
        /// </summary>
        [Serializable]
        public class ProgressionBar
        {
            /// <summary>
            /// A tier's slots turn on in order, slot n on that tier's (n + 1)th reveal; reveals
            /// past the array's length fill nothing.
            /// </summary>
            public GameObject[] grandProgressObject = new GameObject[0];
            public GameObject[] majorProgressObject = new GameObject[0];
            public GameObject[] minorProgressObject = new GameObject[0];
            public GameObject[] miniProgressObject = new GameObject[0];

            public GameObject grandEffect;
            public GameObject majorEffect;
            public GameObject minorEffect;
            public GameObject miniEffect;

            public GameObject[] GetProgressObjects(CollectableType type)
            {
                return ByTier(type, grandProgressObject, majorProgressObject, minorProgressObject, miniProgressObject);
            }
        }

        /// <summary>
        /// A text or picture that exists once per language.
        /// </summary>
        [Serializable]
        public class LanguageGameObject
        {
            /// <summary>
            /// ChangeLanguage shows chineseGO for the CN locale and englishGO for every other
            /// locale.
            /// </summary>
            public GameObject englishGO;
            public GameObject chineseGO;
        }

        /// <summary>
        /// Turns the server's jackpot result into the order the tiers are revealed in. The won tier
        /// comes up clickNeeded times, its last copy on the last pick; every other tier comes up
        /// fewer times, so it can't complete first. After the win the rest of the board (each tier
        /// clickNeeded copies) is handed out to the unpicked pieces.
        /// </summary>
        public class JackpotHandler
        {
            /// <summary>
            /// Tiers are the ints 0 to 3, cast to CollectableType by the game; count,
            /// progressionIndex and the random picks all use this range.
            /// </summary>
            public const int TYPE_COUNT = 4;

            /// <summary>
            /// Stays -1 until Prepare clamps it into range.
            /// </summary>
            public int jackpotType = -1;
            public int totalClickNeeded;
            public int clickNeeded;
            public int size;

            /// <summary>
            /// sequence is the scripted reveal order and ends with the win, rest holds the leftover
            /// tiers, and drawn counts every pick and is reset only by Prepare.
            /// </summary>
            private readonly List<int> sequence = new List<int>();
            private readonly List<int> rest = new List<int>();
            private int drawn;

            public void Prepare(int jackpotType, int size, int clickNeeded)
            {
                // Out-of-range types are clamped, so -1 becomes 0 and 7 becomes 3; clickNeeded is
                // at least 1 and size at least clickNeeded, so the won tier's copies always fit.
                this.jackpotType = Mathf.Clamp(jackpotType, 0, TYPE_COUNT - 1);
                this.clickNeeded = Mathf.Max(1, clickNeeded);
                this.size = Mathf.Max(this.clickNeeded, size);
                sequence.Clear();
                rest.Clear();
                drawn = 0;

                // Worked example with type 2, size 12 and clickNeeded 3: count starts as [0,0,3,0]
                // and early holds two 2s.
                int[] count = new int[TYPE_COUNT];
                count[this.jackpotType] = this.clickNeeded;
                List<int> early = new List<int>();
                for (int i = 0; i < this.clickNeeded - 1; i++)
                {
                    early.Add(this.jackpotType);
                }

                for (int t = 0; t < TYPE_COUNT; t++)
                {
                    if (t == this.jackpotType)
                    {
                        continue;
                    }

                    // The int overload of Range leaves out its upper bound, so each other tier
                    // adds 0 to clickNeeded - 1 copies and can't complete first; the early.Count +
                    // 1 < size check keeps the whole sequence within size. In the example, draws
                    // of 2, 0 and 1 for tiers 0, 1 and 3 give early [2,2,0,0,3].
                    int n = UnityEngine.Random.Range(0, this.clickNeeded);
                    for (int i = 0; i < n && early.Count + 1 < this.size; i++)
                    {
                        early.Add(t);
                        count[t]++;
                    }
                }

                // Only the early part is shuffled, so the won tier's last copy stays at the end;
                // in the example the sequence is five shuffled entries followed by a 2, so
                // totalClickNeeded is 6.
                Shuffle(early);
                sequence.AddRange(early);
                sequence.Add(this.jackpotType);
                totalClickNeeded = sequence.Count;

                // Each tier is topped up to clickNeeded copies; the example count [2,0,3,1] adds
                // one 0, three 1s and two 3s, so the two lists together hold exactly 3 of every
                // tier, 12 in all.
                for (int t = 0; t < TYPE_COUNT; t++)
                {
                    for (int i = count[t]; i < this.clickNeeded; i++)
                    {
                        rest.Add(t);
                    }
                }

                Shuffle(rest);
            }

            /// <summary>
            /// The tier of the next piece opened: the result sequence first, then the rest of the
            /// board.
            /// </summary>
            public int PickOneFromTheGame()
            {
                // Picks past sequence still increase drawn, so isWin stays true after the win.
                if (drawn < sequence.Count)
                {
                    return sequence[drawn++];
                }

                drawn++;
                // rest was shuffled in Prepare, so taking from its end is as random as taking from
                // anywhere.
                if (rest.Count > 0)
                {
                    int last = rest[rest.Count - 1];
                    rest.RemoveAt(rest.Count - 1);
                    return last;
                }

                // Reached only when more pieces are opened than four tiers times clickNeeded.
                // Range(0, 3) gives 0 to 2, and values at or above the won tier shift up by one to
                // skip it: with jackpotType 1, 0 stays 0, 1 becomes 2 and 2 becomes 3.
                int other = UnityEngine.Random.Range(0, TYPE_COUNT - 1);
                return other >= jackpotType ? other + 1 : other;
            }

            /// <summary>
            /// True once the won tier has been revealed clickNeeded times.
            /// </summary>
            public bool isWin()
            {
                // The Count check keeps this false before any Prepare, when both numbers are 0.
                return sequence.Count > 0 && drawn >= sequence.Count;
            }

            private static void Shuffle(List<int> list)
            {
                // Fisher–Yates: each position, from the end, swaps with a random position at or
                // before it; Range(0, i + 1) includes i, so an element may stay where it is.
                for (int i = list.Count - 1; i > 0; i--)
                {
                    int j = UnityEngine.Random.Range(0, i + 1);
                    int tmp = list[i];
                    list[i] = list[j];
                    list[j] = tmp;
                }
            }
        }

        [Header("Jackpot Game")]
        public GameObject[] selectionHolder = new GameObject[0];
        public GameObject jackpotAnimation;
        /// <summary>
        /// The art set in use for pieces and effects; when none is assigned, Awake picks one by
        /// locale.
        /// </summary>
        public CollectableSprite collectableSprite;
        public CollectableSprite englishCollectableSprite;
        public CollectableSprite chineseCollectableSprite;
        public LanguageGameObject[] languageGameObject = new LanguageGameObject[0];

        [Header("Progression Bar")]
        public ProgressionBar progressionBar = new ProgressionBar();
        /// <summary>
        /// Seconds between a reveal and both its slot filling and the win check.
        /// </summary>
        public float progressionUpdateDelayTime = 0.5f;

        [Header("Sound")]
        public AudioClip jackpotIntroSfx;
        public AudioClip onClickClickableSfx;
        public AudioClip unselectRevealSfx;
        /// <summary>
        /// winSoundPlayDelay is the wait after the win is found and before the amount is shown;
        /// winSoundPlayDuration is the wait after that and before the game closes.
        /// </summary>
        public float winSoundPlayDelay = 1f;
        public float winSoundPlayDuration = 2f;

        [Header("Reveal")]
        public float unselectRevealDelay = 1f;
        public float unselectRevealInterval = 0.2f;

        protected GameSpaceObject[] selection;
        protected JackpotHandler jackpotHandler = new JackpotHandler();
        protected GameAudioManager audioManager;
        protected SpinManager spinManager;
        protected bool disableClick;
        protected int clickCounter;
        /// <summary>
        /// The next free progression slot of each tier, indexed by the tier's int; it is replaced
        /// with zeros for every new board.
        /// </summary>
        protected int[] progressionIndex = new int[JackpotHandler.TYPE_COUNT];
        /// <summary>
        /// Stopped and cleared in ResetGame, so a reveal begun on an earlier board doesn't run on a
        /// new one.
        /// </summary>
        protected Coroutine revealOtherResultCo;

        protected virtual void Awake()
        {
            FindReferences();
            if (collectableSprite == null)
            {
                // The Chinese set is used only for the CN locale and only when it is set; every
                // other case gets the English set.
                collectableSprite = LanguageManager.Locale == LocaleCode.CN && chineseCollectableSprite != null ? chineseCollectableSprite : englishCollectableSprite;
            }

            SetSelectionChildrenIndex();
        }

        protected virtual void OnEnable()
        {
            // References are looked up again here in case the game is opened before Awake has run;
            // registering here and unregistering in OnDisable limits language changes to the time
            // the game is active.
            FindReferences();
            LanguageManager.Register(this);
        }

        /// <summary>
        /// The game may be opened before its object was ever active (Awake not run yet).
        /// </summary>
        private void FindReferences()
        {
            if (audioManager == null)
            {
                // Uses the shared GameAudioManager.instance and searches the scene only when it is
                // not set.
                audioManager = GameAudioManager.instance != null ? GameAudioManager.instance : FindObjectOfType<GameAudioManager>();
            }

            if (spinManager == null)
            {
                spinManager = FindObjectOfType<SpinManager>();
            }
        }

        protected virtual void OnDisable()
        {
            LanguageManager.Unregister(this);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            FindReferences();
            // The intro sound and jackpot audio play only for a real jackpot, meaning a type other
            // than -1 with a positive amount; the base call below runs in every case.
            if (jackpotType != -1 && jackpotWinAmount > 0)
            {
                if (jackpotIntroSfx != null && audioManager != null)
                {
                    audioManager.PlaySfx(jackpotIntroSfx);
                }

                if (audioManager != null)
                {
                    audioManager.EnterJackpot();
                }
            }

            base.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        /// <summary>
        /// Draws the reveal order for the won jackpot and lays out a fresh board.
        /// </summary>
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // Order matters: the handler is prepared first so totalClickNeeded is set before any
            // click, ResetGame builds the pieces if needed, and AddClickListener then wires their
            // buttons.
            FindReferences();
            this.jackpotType = jackpotType;
            jackpotHandler.Prepare(jackpotType, size, clickNeeded);
            ResetGame();
            AddClickListener();
        }

        protected virtual void ResetGame()
        {
            if (revealOtherResultCo != null)
            {
                StopCoroutine(revealOtherResultCo);
                revealOtherResultCo = null;
            }

            disableClick = false;
            clickCounter = 0;
            // A fresh array, so every tier fills its bar from slot 0 again.
            progressionIndex = new int[JackpotHandler.TYPE_COUNT];
            if (selection == null)
            {
                SetSelectionChildrenIndex();
            }

            ResetSelectionObject();
            ResetProgressionBar();
        }

        /// <summary>
        /// Says which child of each selection holder is the clickable, the collectable and the effect.
        /// </summary>
        protected virtual void SetSelectionChildrenIndex()
        {
            // Child 0 is the cover, child 1 the tier art and child 2 the effect; a room with
            // another layout overrides this.
            SetupSelection(0, 1, 2);
        }

        protected virtual void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            GameObject[] holders = selectionHolder != null ? selectionHolder : new GameObject[0];
            // Every index gets an object, even for a null holder, so selection indices always
            // match selectionHolder indices.
            selection = new GameSpaceObject[holders.Length];
            for (int i = 0; i < holders.Length; i++)
            {
                selection[i] = new GameSpaceObject();
                if (holders[i] == null)
                {
                    continue;
                }

                Transform holder = holders[i].transform;
                int count = holder.childCount;
                // A negative index, or one at or past the child count, leaves that part null, and
                // every later use checks for null.
                if (clickableIndex >= 0 && clickableIndex < count)
                {
                    selection[i].clickable = holder.GetChild(clickableIndex).gameObject;
                }

                if (collectableIndex >= 0 && collectableIndex < count)
                {
                    selection[i].collectable = holder.GetChild(collectableIndex).gameObject;
                }

                if (effectIndex >= 0 && effectIndex < count)
                {
                    selection[i].effect = holder.GetChild(effectIndex).gameObject;
                }

                if (selection[i].clickable != null)
                {
                    // A CanvasGroup takes priority over an Image, the same order SetClickableAlpha
                    // writes in; with neither, the alpha stays 1.
                    CanvasGroup group = selection[i].clickable.GetComponent<CanvasGroup>();
                    Image image = selection[i].clickable.GetComponent<Image>();
                    if (group != null)
                    {
                        selection[i].defaultClickableAlpha = group.alpha;
                    }
                    else if (image != null)
                    {
                        selection[i].defaultClickableAlpha = image.color.a;
                    }
                }
            }
        }

        /// <summary>
        /// Each piece's button opens that piece (OnClickSelectionRespond with its index).
        /// </summary>
        protected void AddClickListener()
        {
            if (selection == null)
            {
                return;
            }

            for (int i = 0; i < selection.Length; i++)
            {
                GameSpaceObject space = selection[i];
                if (space.buttonComponent == null)
                {
                    // The holder's own Button comes first, then one on the cover; whichever is
                    // found is cached on the piece for later calls.
                    if (selectionHolder != null && i < selectionHolder.Length && selectionHolder[i] != null)
                    {
                        space.buttonComponent = selectionHolder[i].GetComponent<Button>();
                    }

                    if (space.buttonComponent == null && space.clickable != null)
                    {
                        space.buttonComponent = space.clickable.GetComponent<Button>();
                    }
                }

                if (space.buttonComponent == null)
                {
                    continue;
                }

                // Copied to a local so each listener keeps its own piece index rather than sharing
                // the loop variable.
                int index = i;
                // Cleared first so a new board doesn't add a second handler to a button; this also
                // rewires pieces whose listeners were removed when they were clicked.
                space.buttonComponent.onClick.RemoveAllListeners();
                space.buttonComponent.onClick.AddListener(() => OnClickSelectionRespond(index));
            }
        }

        protected virtual void ResetSelectionObject()
        {
            if (selection == null)
            {
                return;
            }

            for (int i = 0; i < selection.Length; i++)
            {
                if (selection[i].clickable != null)
                {
                    // The cover comes back on at its saved alpha, the art and effect go off, and
                    // the piece can be clicked again.
                    selection[i].clickable.SetActive(true);
                    SetClickableAlpha(selection[i].clickable, selection[i].defaultClickableAlpha);
                }

                if (selection[i].collectable != null)
                {
                    selection[i].collectable.SetActive(false);
                }

                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                }

                selection[i].hasClicked = false;
            }
        }

        /// <summary>
        /// A piece is opened: it shows the next tier of the result.
        /// </summary>
        protected virtual void OnClickSelectionRespond(int index)
        {
            if (selection == null || index < 0 || index >= selection.Length)
            {
                return;
            }

            if (selection[index].hasClicked || disableClick)
            {
                return;
            }

            selection[index].hasClicked = true;
            if (selection[index].buttonComponent != null)
            {
                selection[index].buttonComponent.onClick.RemoveAllListeners();
            }

            // The board locks as soon as the click count reaches totalClickNeeded, before the
            // delayed win check; with six scripted picks, the sixth click is the last one
            // accepted.
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded;
            // The tier comes from the handler's order, not from the piece, so whichever piece is
            // opened shows the next tier of the result.
            CollectableType type = (CollectableType)jackpotHandler.PickOneFromTheGame();
            RevealPiece(index, type);

            if (onClickClickableSfx != null && audioManager != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            UpdateProgressionBar(type);
        }

        /// <summary>
        /// Puts the tier's picture on the piece and plays the piece's open responds.
        /// </summary>
        protected void RevealPiece(int index, CollectableType type)
        {
            GameSpaceObject space = selection[index];
            if (space.collectable != null && collectableSprite != null)
            {
                // The art may sit on the collectable itself or on a child; the first Image found
                // gets the tier sprite before the piece responds.
                Image image = space.collectable.GetComponent<Image>();
                if (image == null)
                {
                    image = space.collectable.GetComponentInChildren<Image>();
                }

                if (image != null)
                {
                    image.sprite = collectableSprite.GetSprite(type);
                }
            }

            if (space.clickable != null)
            {
                ClickableRespond(space.clickable);
            }

            if (space.collectable != null)
            {
                CollectableRespond(space.collectable);
            }

            if (space.effect != null)
            {
                EffectRespond(space.effect);
            }
        }

        protected virtual void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected virtual void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
        }

        protected virtual void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected virtual void ClickableRespond_UnSelect(GameObject clickable)
        {
            // The unselect variants dim the cover to half alpha, show the art tinted gray and
            // leave the effect as it is.
            SetClickableAlpha(clickable, 0.5f);
        }

        protected virtual void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            Image image = collectable.GetComponent<Image>();
            if (image != null)
            {
                image.color = Color.gray;
            }
        }

        protected virtual void EffectRespond_UnSelect(GameObject effect)
        {
        }

        /// <summary>
        /// The tier fills its next slot on the progression bar; then the game checks for the win.
        /// </summary>
        protected virtual void UpdateProgressionBar(CollectableType newEntryType)
        {
            int typeIndex = (int)newEntryType;
            GameObject[] slots = progressionBar != null ? progressionBar.GetProgressObjects(newEntryType) : null;
            GameObject slot = null;
            // The slot is chosen and the counter advanced now rather than in the delayed call, so
            // two quick reveals of one tier take two different slots; a reveal past the last slot
            // fills nothing but still runs the win check.
            if (slots != null && progressionIndex[typeIndex] < slots.Length)
            {
                slot = slots[progressionIndex[typeIndex]];
            }

            progressionIndex[typeIndex]++;
            GameObject effectPrefab = collectableSprite != null ? collectableSprite.GetEffect(newEntryType) : null;

            LeanTween.delayedCall(gameObject, progressionUpdateDelayTime, () =>
            {
                if (slot != null)
                {
                    ShowCollectableAtProgressionBar(slot);
                    if (effectPrefab != null)
                    {
                        ShowEffectAtProgressionBar(effectPrefab, slot.transform.position);
                    }
                }

                CheckJackpotWin();
            });
        }

        protected virtual void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.SetActive(true);
        }

        protected virtual GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            // The clone is parented under the game, placed at the slot's world position and
            // destroyed after three seconds.
            GameObject effect = Instantiate(effectPrefab, transform);
            effect.transform.position = position;
            effect.SetActive(true);
            Destroy(effect, 3f);
            return effect;
        }

        protected GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, GameObject target)
        {
            // If either argument is null, nothing is spawned and null is returned.
            if (effectPrefab == null || target == null)
            {
                return null;
            }

            return ShowEffectAtProgressionBar(effectPrefab, target.transform.position);
        }

        protected virtual void ResetProgressionBar()
        {
            if (progressionBar == null)
            {
                return;
            }

            for (int t = 0; t < JackpotHandler.TYPE_COUNT; t++)
            {
                // Every slot of every tier is hidden, and null arrays and null slots are skipped.
                GameObject[] slots = progressionBar.GetProgressObjects((CollectableType)t);
                if (slots == null)
                {
                    continue;
                }

                foreach (GameObject slot in slots)
                {
                    if (slot != null)
                    {
                        slot.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Once the won tier is complete the board locks and the win is shown.
        /// </summary>
        protected virtual void CheckJackpotWin()
        {
            if (!jackpotHandler.isWin())
            {
                return;
            }

            // Clicks stay off from here until the game ends, whichever reveal led to this call.
            disableClick = true;
            StartCoroutine(ShowJackpotWin());
        }

        protected virtual IEnumerator ShowJackpotWin()
        {
            yield return new WaitForSeconds(winSoundPlayDelay);
            DoJackpotWinHandler();
        }

        /// <summary>
        /// Shows the jackpot's amount on the play bar, then closes the game and hands back to the spin.
        /// </summary>
        protected virtual void DoJackpotWinHandler()
        {
            StartCoroutine(FinishAfterWin());
        }

        private IEnumerator FinishAfterWin()
        {
            if (SM_PlayControllerManager.Instance != null)
            {
                // The jackpot amount is written to the play bar's total-win text before the
                // closing pause.
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
            }

            yield return new WaitForSeconds(winSoundPlayDuration);
            if (audioManager != null)
            {
                // Default audio comes back before FinishJackpot hands control on.
                audioManager.EnterDefault();
            }

            FinishJackpot();
        }

        public virtual void ChangeLanguage(LanguageData data)
        {
            if (languageGameObject == null)
            {
                return;
            }

            // Every locale other than CN counts as English.
            bool english = data.localeCode != LocaleCode.CN;
            foreach (LanguageGameObject lang in languageGameObject)
            {
                if (lang == null)
                {
                    continue;
                }

                if (lang.englishGO != null)
                {
                    lang.englishGO.SetActive(english);
                }

                if (lang.chineseGO != null)
                {
                    lang.chineseGO.SetActive(!english);
                }
            }
        }

        private static void SetClickableAlpha(GameObject clickable, float alpha)
        {
            // A CanvasGroup's alpha is set when there is one; otherwise only the Image's alpha
            // changes and its RGB is kept.
            CanvasGroup group = clickable.GetComponent<CanvasGroup>();
            if (group != null)
            {
                group.alpha = alpha;
                return;
            }

            Image image = clickable.GetComponent<Image>();
            if (image != null)
            {
                Color color = image.color;
                color.a = alpha;
                image.color = color;
            }
        }
    }
}
