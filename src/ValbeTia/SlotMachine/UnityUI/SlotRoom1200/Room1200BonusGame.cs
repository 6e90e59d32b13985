/*
 * Runs a bonus game in three phases that hand off through callbacks. First the player picks a
 * contestant on the selection screen. Next a bracket shuffles all contestants and highlights the
 * player's pair. Then a race between the player's contestant and its opponent is shown. When each
 * race ends, the bracket advances one round and the next race starts. ExecuteSetup wires the
 * callbacks once, and ExecutePreActiveSetup resets the selection before each showing. Two places
 * fix the outcome: raceCount decides each race, and the bracket's survive count decides who
 * advances. Both use 2, so the player's visible progress matches the races.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachineUtility;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom1200
{
    public class Room1200BonusGame : PopOutPanel
    {
        [SerializeField] private SelectionHandler selectionHandler;

        [SerializeField] private GameObject selectionObject;

        [SerializeField] private BracketHandler bracketHandler;

        [SerializeField] private GameObject bracketObject;

        [SerializeField] private RaceHandler raceHandler;

        [SerializeField] private GameObject raceObject;

        /// <summary>
        /// Counts races since the last selection; it decides whether the player wins the next race.
        /// </summary>
        private int raceCount;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            selectionHandler.Setup(OnSelectionPhaseCompleted);
            bracketHandler.Setup(this, OnBracketIteractionCompleted, null);
            raceHandler.Setup(this, OnRaceCompleted);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // Unboxing needs the exact types: a boxed int in parameters[0] or a double in
            // parameters[1] throws InvalidCastException.
            long totalWinAmount = (long)parameters[0];
            float speedMultiplier = (float)parameters[1];

            selectionHandler.PreActiveSetup();
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            // The selection screen is shown through its event trigger handler; without one,
            // nothing is triggered.
            FireEventToReactor(selectionObject, "Show");
        }

        private void OnSelectionPhaseCompleted(int selectedItemIndex)
        {
            raceCount = 0;
            // The selected index picks the player's sprite from the bracket's spriteDictionary.
            // Because of that, the order of selectables must match the order of spriteDictionary.
            bracketHandler.PreActiveSetup(selectedItemIndex, 2);
            bracketHandler.DoIteration();
        }

        private void OnBracketIteractionCompleted(Sprite spriteA, Sprite spriteB)
        {
            // The bracket already orders its sprites with the player's contestant first, and the
            // race is played as a player win for as many rounds as the player is forced to win.
            raceHandler.StartRace(spriteA, spriteB, raceCount++ < 2);
        }

        private void OnRaceCompleted()
        {
            // Each finished race triggers the next bracket round, which advances nodes before it
            // highlights.
            bracketHandler.DoIteration();
        }

        private void FireEventToReactor(GameObject targetObject, string EventKey)
        {
            if (targetObject.GetComponent<GenericUnityEventTriggerHandler>() != null)
            {
                targetObject.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(EventKey);
            }
        }

        [System.Serializable]
        public class SelectionHandler
        {
            [SerializeField] private SelectableEventReactor[] selectables;
            [SerializeField] private Button startGameButton;
            [SerializeField] private string resetKey = "Reset";
            [SerializeField] private string selectedEventKey = "ItemSelected";
            [SerializeField] private string notSelectedEventKey = "ItemNotSelected";

            /// <summary>
            /// Index of the last selectable pressed; it is sent when the start button is clicked.
            /// </summary>
            private int selectedItemIndex;

            private System.Action<int> selectionCompletedCallback;

            public void Setup(System.Action<int> selectionCompletedCallback)
            {
                this.selectionCompletedCallback = selectionCompletedCallback;

                for (int i = 0; i < selectables.Length; i++)
                {
                    // Every selectable reports its press to OnSelected.
                    selectables[i].RegisterEventCallback(SelectableEventReactor.EventType.ChangeSelectionState_Pressed, OnSelected);
                }

                startGameButton.onClick.AddListener(OnStartGameButtonClicked);
            }

            public void PreActiveSetup()
            {
                // The start button stays disabled until something is selected.
                startGameButton.interactable = false;

                for (int i = 0; i < selectables.Length; i++)
                {
                    FireEventToReactor(selectables[i], resetKey);
                }
            }

            private void OnSelected(SelectableEventReactor reactor, object[] parameters)
            {
                // The pressed item is locked so it cannot be pressed again while it is selected.
                reactor.interactable = false;
                FireEventToReactor(reactor, selectedEventKey);

                for (int i = 0; i < selectables.Length; i++)
                {
                    // Only the previously selected item is non-interactable, so this unlocks it
                    // and plays its not-selected event.
                    if (selectables[i] != reactor && !selectables[i].interactable)
                    {
                        FireEventToReactor(selectables[i], notSelectedEventKey);
                        selectables[i].interactable = true;
                    }
                    else if (selectables[i] == reactor)
                    {
                        selectedItemIndex = i;
                    }
                }

                if (!startGameButton.interactable)
                {
                    startGameButton.interactable = true;
                }
            }

            private void FireEventToReactor(SelectableEventReactor targetReactor, string EventKey)
            {
                if (targetReactor.GetComponent<GenericUnityEventTriggerHandler>() != null)
                {
                    targetReactor.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(EventKey);
                }
            }

            private void OnStartGameButtonClicked()
            {
                startGameButton.interactable = false;
                // The button is disabled before the callback, so a second click cannot start the
                // bracket twice.
                selectionCompletedCallback(selectedItemIndex);
            }
        }

        [System.Serializable]
        public class BracketHandler
        {
            public class NodePair
            {
                /// <summary>
                /// Node indices of two neighbouring entries in one bracket row.
                /// </summary>
                public int aIndex, bIndex;
                public NodePair(int aIndex, int bIndex) { this.aIndex = aIndex; this.bIndex = bIndex; }
            }

            /// <summary>
            /// Contestant sprites; each must be distinct because the player is found by comparing
            /// sprites.
            /// </summary>
            [SerializeField] private Sprite[] spriteDictionary;

            [System.Serializable]
            public class NodeRow
            {
                public Image[] nodes;
            }

            /// <summary>
            /// One row per bracket round, each half as long as the one before; every row length
            /// must be even because nodes are read in pairs. The engine does not serialize a
            /// jagged array, so the rows are set in nodeRows and copied in PreActiveSetup.
            /// </summary>
            [SerializeField] private NodeRow[] nodeRows;
            private Image[][] nodeImages;
            [SerializeField] private float bracketAdvancementDuration;
            [SerializeField] private float highlightduration;
            [SerializeField] private string highlightNodeEventKey;

            [SerializeField] private float bracketAdvancementMotionDuration;
            [SerializeField] private LeanTweenType bracketAdvancementMotionXEase;
            [SerializeField] private LeanTweenType bracketAdvancementMotionYEase;

            private MonoBehaviour monoAuthority;

            private Sprite playerSprite;
            /// <summary>
            /// Rounds the player advances through; the player advances into row n while this is at
            /// least n.
            /// </summary>
            private int playerSurviveRoundCount;
            /// <summary>
            /// The bracket row currently in play; each Execute increments it.
            /// </summary>
            private int iterationCount = 0;

            /// <summary>
            /// Index in currentPairs of the pair that holds the player, or 0 if no pair does.
            /// </summary>
            private int targetPairIndex;
            private List<NodePair> currentPairs;

            private System.Action<Sprite, Sprite> onBracketIterationCompleted;
            private System.Action<List<Sprite>> onBracketCompleted;

            public void Setup(MonoBehaviour monoAuthority, System.Action<Sprite, Sprite> onBracketIterationCompleted, System.Action<List<Sprite>> onBracketCompleted)
            {
                this.monoAuthority = monoAuthority;
                this.onBracketIterationCompleted = onBracketIterationCompleted;
                this.onBracketCompleted = onBracketCompleted;
            }

            public void PreActiveSetup(int playerNodeIndex, int playerSurviveRoundCount)
            {
                List<int> savedIndex = new List<int>();
                // Copied on every call, so changes to nodeRows apply at the next setup.
                nodeImages = System.Array.ConvertAll(nodeRows, row => row.nodes);

                playerSprite = spriteDictionary[playerNodeIndex];

                for (int i = 0; i < spriteDictionary.Length; i++)
                    savedIndex.Add(i);

                int nodeIndex = 0;
                // Draws sprites without replacement, so row 0 gets every sprite exactly once in
                // random order. Row 0 needs at least as many nodes as spriteDictionary has
                // sprites.
                while (savedIndex.Count > 0)
                {
                    int index = savedIndex[Random.Range(0, savedIndex.Count)];
                    savedIndex.Remove(index);
                    nodeImages[0][nodeIndex].sprite = spriteDictionary[index];
                    nodeIndex++;
                }

                this.playerSurviveRoundCount = playerSurviveRoundCount;
                iterationCount = 0;
            }

            public void DoIteration()
            {
                monoAuthority.StartCoroutine(Execute());
            }

            private IEnumerator Execute()
            {
                // The first round only shows the shuffled row; later rounds first advance winners
                // from the previous row.
                if (iterationCount != 0)
                {
                    DoAdvancement();
                    // This wait must be at least bracketAdvancementMotionDuration. Otherwise the
                    // new sprites are not set yet and HighlightPairs cannot find the player.
                    yield return new WaitForSeconds(bracketAdvancementDuration);
                }

                HighlightPairs();
                yield return new WaitForSeconds(highlightduration);

                Sprite spriteA = nodeImages[iterationCount][currentPairs[targetPairIndex].aIndex].sprite;
                Sprite spriteB = nodeImages[iterationCount][currentPairs[targetPairIndex].bIndex].sprite;

                // The pair is passed with the player's sprite first. If the player is not in the
                // pair, the second node comes first.
                bool reverse = spriteA != playerSprite;
                onBracketIterationCompleted(!reverse ? spriteA : spriteB, !reverse ? spriteB : spriteA);

                iterationCount++;
            }

            private void HighlightPairs()
            {
                currentPairs = new List<NodePair>();
                targetPairIndex = 0;

                // Pairs are (0,1), (2,3) and so on, so every row must have an even number of
                // nodes.
                for (int pairIndex = 0; pairIndex < nodeImages[iterationCount].Length; pairIndex += 2)
                {
                    currentPairs.Add(new NodePair(pairIndex, pairIndex + 1));

                    if (playerSprite == nodeImages[iterationCount][pairIndex].sprite ||
                        playerSprite == nodeImages[iterationCount][pairIndex + 1].sprite)
                    {
                        // Records which pair holds the player so that pair gets the highlight and
                        // the race.
                        targetPairIndex = currentPairs.Count - 1;
                    }
                }

                FireEventToReactor(nodeImages[iterationCount][currentPairs[targetPairIndex].aIndex].gameObject, highlightNodeEventKey);
                FireEventToReactor(nodeImages[iterationCount][currentPairs[targetPairIndex].bIndex].gameObject, highlightNodeEventKey);
            }

            private void DoAdvancement()
            {
                Image[] currentNodes = nodeImages[iterationCount - 1];
                int advanceNodeIndex = 0;

                for (int pairIndex = 0; pairIndex < currentNodes.Length; pairIndex += 2)
                {
                    // Pairs without the player get a random winner: 0 keeps the first node and 1
                    // the second.
                    int advancementIndex = Random.Range(0, 2);

                    if (currentNodes[pairIndex].sprite == playerSprite)
                    {
                        // With playerSurviveRoundCount 2, the player advances into rows 1 and 2
                        // and loses the pair moving into row 3.
                        advancementIndex = playerSurviveRoundCount >= iterationCount ? 0 : 1;
                    }
                    else if (currentNodes[pairIndex + 1].sprite == playerSprite)
                    {
                        advancementIndex = playerSurviveRoundCount >= iterationCount ? 1 : 0;
                    }

                    // An empty object is created under monoAuthority and tweened to the winner's
                    // new node, separately on x and y.
                    GameObject animatingObject = new GameObject();
                    animatingObject.transform.SetParent(monoAuthority.transform);
                    animatingObject.transform.localScale = Vector3.one;
                    LeanTween.moveX(animatingObject, nodeImages[iterationCount][advanceNodeIndex].transform.position.x, bracketAdvancementMotionDuration);
                    LeanTween.moveY(animatingObject, nodeImages[iterationCount][advanceNodeIndex].transform.position.y, bracketAdvancementMotionDuration);

                    // Pair k of the previous row fills node k of this row. With 8 nodes, pairs 0
                    // to 3 fill the four nodes of row 1.
                    monoAuthority.StartCoroutine(AssignSprite(nodeImages[iterationCount][advanceNodeIndex], currentNodes[pairIndex + advancementIndex].sprite));
                    advanceNodeIndex++;
                }
            }

            private IEnumerator AssignSprite(Image imageComponent, Sprite targetSprite)
            {
                // The sprite changes only once the motion time has passed, so it appears when the
                // tween arrives.
                yield return new WaitForSeconds(bracketAdvancementMotionDuration);

                imageComponent.sprite = targetSprite;
            }

            private void FireEventToReactor(GameObject targetObject, string EventKey)
            {
                if (targetObject.GetComponent<GenericUnityEventTriggerHandler>() != null)
                {
                    targetObject.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(EventKey);
                }
            }
        }

        [System.Serializable]
        public class RaceHandler
        {
            [System.Serializable]
            public class ObjectReference
            {
                public Sprite keySprite;
                public GameObject gameObject;
            }

            /// <summary>
            /// Holder 0 takes the player's racer and holder 1 the opponent's; the won and lose
            /// events are fired on these holders.
            /// </summary>
            [SerializeField] private GameObject[] recerHolders;
            /// <summary>
            /// Each racer is found by its keySprite, which must match a bracket sprite.
            /// </summary>
            [SerializeField] private ObjectReference[] objectReferences;
            [SerializeField] private string playWonEventKey = "PlayWon";
            [SerializeField] private string playLoseEventKey = "PlayLose";

            [SerializeField] private float preStartDelay = 3;
            [SerializeField] private float raceDuration;

            [SerializeField] private UnityEngine.Events.UnityEvent onRacePreStart;
            [SerializeField] private UnityEngine.Events.UnityEvent onRaceStart;

            private MonoBehaviour monoAuthority;
            private System.Action onRaceCompleted;
            /// <summary>
            /// Parents saved at setup, so racers that are not racing can be put back.
            /// </summary>
            private Transform[] originalParents;

            public void Setup(MonoBehaviour monoAuthority, System.Action onRaceCompleted)
            {
                this.monoAuthority = monoAuthority;
                this.onRaceCompleted = onRaceCompleted;

                // Parents are captured once here, which is why Setup must run before any
                // StartRace.
                originalParents = new Transform[objectReferences.Length];
                for (int i = 0; i < objectReferences.Length; i++)
                    originalParents[i] = objectReferences[i].gameObject.transform.parent;
            }

            /// <summary>
            /// The player's racer moves to the first holder and the opponent's to the second; other
            /// racers go back to the parent they had at setup.
            /// </summary>
            public void StartRace(Sprite playerImage, Sprite opponentImage, bool playerWon)
            {
                for (int i = 0; i < objectReferences.Length; i++)
                {
                    if (objectReferences[i].keySprite == playerImage)
                    {
                        objectReferences[i].gameObject.transform.SetParent(recerHolders[0].transform);
                    }
                    else if (objectReferences[i].keySprite == opponentImage)
                    {
                        objectReferences[i].gameObject.transform.SetParent(recerHolders[1].transform);
                    }
                    else
                    {
                        objectReferences[i].gameObject.transform.SetParent(originalParents[i]);
                    }
                }

                monoAuthority.StartCoroutine(Execute(playerWon));
            }

            private IEnumerator Execute(bool playerWon)
            {
                // The pre-start event fires, then after preStartDelay the start event fires, and
                // the result events fire at that moment.
                onRacePreStart.Invoke();
                yield return new WaitForSeconds(preStartDelay);
                onRaceStart.Invoke();

                // The winner is already decided by the caller; the holders only play the matching
                // won or lose event.
                if (playerWon)
                {
                    FireEventToReactor(recerHolders[0], playWonEventKey);
                    FireEventToReactor(recerHolders[1], playLoseEventKey);
                }
                else
                {
                    FireEventToReactor(recerHolders[1], playWonEventKey);
                    FireEventToReactor(recerHolders[0], playLoseEventKey);
                }

                yield return new WaitForSeconds(raceDuration);
                // The callback runs only after raceDuration, so the bracket advances once the race
                // animation has finished.
                onRaceCompleted();
            }

            private void FireEventToReactor(GameObject targetObject, string EventKey)
            {
                if (targetObject.GetComponent<GenericUnityEventTriggerHandler>() != null)
                {
                    targetObject.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(EventKey);
                }
            }
        }
    }
}
