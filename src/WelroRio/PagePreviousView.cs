/*
 * Shows past tournament sessions as a scrolling column of rows. Awake caches the scroll content.
 * Start marks the view as started and registers for the previous-session event, and OnEnable and
 * OnDisable then keep that registration in step with the object's active state. When the event
 * fires, the old rows are destroyed and one fresh PreviousGameList row is created for each room in
 * the manager's resolved data. Opening the panel turns scrolling on only when rows exist, then
 * sets the edge glows from the current scroll position.
 */
using UnityEngine;
using BriveMex;
using Object = UnityEngine.Object;

namespace WelroRio
{
    public class PagePreviousView : BaseLandingPageViewPrototype
    {
        #region SerializedFields & Private Fields
        [Header("PagePreviousView Attributes")]
        [SerializeField] private PreviousGameList previousGameListReference = null;
        [SerializeField] private UnityEngine.UI.ScrollRect gamelistScrollRect = null;
        [SerializeField] private CanvasRenderer crTopGlow = null, crBottomGlow = null;
        /// <summary>
        /// Parent for the instantiated rows, taken from the scroll rect's content in Awake, so
        /// gamelistScrollRect must be assigned before Awake runs.
        /// </summary>
        private RectTransform _gamelistParent = null;
        /// <summary>
        /// Rows currently shown, one per room in the last session data received; it stays null
        /// until the first event arrives.
        /// </summary>
        private PreviousGameList[] _gamelistArray = null;
        private bool _hasStarted = false;
        #endregion

        protected override void Awake ()
        {
            base.Awake();
            _gamelistParent = gamelistScrollRect.content.GetComponent<RectTransform>();
        }
        
        protected override void Start ()
        {
            base.Start();
            _hasStarted = true;
            OnEnable();
        }

        /// <summary>
        /// Registers again on each enable what OnDisable removes. The first time runs from Start,
        /// once the tournament manager has made its dispatcher.
        /// </summary>
        private void OnEnable ()
        {
            if (!_hasStarted) return;
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedPreviousSession, OnReceivePreviousSessionData);
        }

        protected override void OnDisable ()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedPreviousSession, OnReceivePreviousSessionData);
        }

        protected override void OnOpeningPanel ()
        {
            // Scrolling stays off while there are no rows, for example before the first event or
            // after an empty result.
            gamelistScrollRect.enabled = _gamelistArray != null && _gamelistArray.Length > 0;
            gamelistScrollRect.onValueChanged.RemoveAllListeners();
            gamelistScrollRect.onValueChanged.AddListener(OnScrollRectValueChanged);
            gamelistScrollRect.ScrollToTop();
            // The handler reads the scroll rect's own position rather than its argument, so this
            // call just refreshes both glows for wherever the list now sits.
            OnScrollRectValueChanged(Vector2.one);
        }

        private void OnScrollRectValueChanged (Vector2 _pos)
        {
            // verticalNormalizedPosition is 1 at the top. The top glow fades in over the top
            // fifth, so 1 gives alpha 0, 0.9 gives 0.5 and anything at or below 0.8 gives 1; the
            // bottom glow mirrors this near 0.
            crTopGlow.SetAlpha(gamelistScrollRect.verticalNormalizedPosition > 0.8f ? (1 - gamelistScrollRect.verticalNormalizedPosition) / 0.2f : 1);
            crBottomGlow.SetAlpha(gamelistScrollRect.verticalNormalizedPosition < 0.2f ? gamelistScrollRect.verticalNormalizedPosition / 0.2f : 1);
        }
        
        private void OnReceivePreviousSessionData ()
        {
            TournamentRoomDataList tournamentRoomDataList = TournamentGameManager.Instance.resolvedPreviousRoomData;
            if (_gamelistArray != null)
                foreach (PreviousGameList row in _gamelistArray)
                    if (row != null) Destroy(row.gameObject);
            // The new array starts with every slot null, so each slot below gets a new instance
            // and nothing from the previous list is reused.
            _gamelistArray = new PreviousGameList[tournamentRoomDataList.tournamentRoomArr.Length];
            gamelistScrollRect.enabled = _gamelistArray != null && _gamelistArray.Length > 0;
            for (int i = 0; i < _gamelistArray.Length; i++)
            {
                if (_gamelistArray[i] == null)
                {
                    _gamelistArray[i] = Instantiate(previousGameListReference, _gamelistParent, false);
                    _gamelistArray[i].Initialize();
                }
                _gamelistArray[i].UpdateData(tournamentRoomDataList.tournamentRoomArr[i]);
            }
        }
    }
}
