/*
 * Gives tournament UI panels a shared show/hide lifecycle driven through a CanvasGroup, plus a
 * static registry that groups live views by TrackableType. Awake registers the view and starts it
 * hidden, and OnDestroy removes it from its group's list. ShowView and HideView set a transition
 * flag and fire the opening or closing event and hook. They then hand off to the overridable
 * OnCustomShowView or OnCustomHideView, whose completion callback updates the active flag, clears
 * the transition and fires the opened or closed event and hook. The static helpers query or hide
 * the views of one group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace WelroRio
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class BaseTournamentViewPrototype : MonoBehaviour
    {
        /* Public Attributes */
        public UnityEvent OnViewOpening = new UnityEvent();
        public UnityEvent OnViewOpened = new UnityEvent();
        public UnityEvent OnViewClosing = new UnityEvent();
        /// <summary>
        /// Static registry shared by every view; entries are added in Awake and removed in
        /// OnDestroy.
        /// </summary>
        public UnityEvent OnViewClosed = new UnityEvent();

        /* Static Accessible Attributes */
        public static Dictionary<TrackableType, List<BaseTournamentViewPrototype>> activeViewDict
            = new Dictionary<TrackableType, List<BaseTournamentViewPrototype>>();

        /* Inspector Attributes */
        [Header("BaseTournamentViewPrototype Attributes")]
        [SerializeField] protected TrackableType trackableType = TrackableType.NONE;
        /// <summary>
        /// Overwritten in Awake with this object's own CanvasGroup, which RequireComponent ensures
        /// exists, so any inspector value is replaced.
        /// </summary>
        [SerializeField] protected CanvasGroup cgThisCanvasGroup;

        /* Private Attributes */
        protected bool isTransitionActive = false;
        BaseTournamentNavigatorPrototype navigator = null;
        protected bool isActiveView = false;

        /* Public Accessors */
        public TrackableType TrackableType { get { return trackableType; } }
        public bool IsTransitionActive { get { return isTransitionActive; } }
		public BaseTournamentNavigatorPrototype NavigatorHandler { get { return navigator; } set { navigator = value; } }
        /// <summary>
        /// The public setter skips the transition events, so setting it directly changes which
        /// ShowView or HideView calls are ignored without firing OnViewOpened or OnViewClosed.
        /// </summary>
        public bool IsActiveView { get { return isActiveView; } set { isActiveView = value; } }

        /// <summary>
        /// The view is listed in its group as soon as it wakes, and it starts invisible,
        /// non-interactive and not blocking raycasts until ShowView completes.
        /// </summary>
        protected virtual void Awake()
        {
            Add(trackableType, this);

            cgThisCanvasGroup = GetComponent<CanvasGroup>();
            cgThisCanvasGroup.alpha = 0;
            cgThisCanvasGroup.interactable = false;
            cgThisCanvasGroup.blocksRaycasts = false;
        }
        protected virtual void Start() { }
        protected virtual void Update() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy()
        {
            List<BaseTournamentViewPrototype> _viewsList;
            // TryGetValue tolerates a group with no list. RemoveAll drops every entry equal to
            // this view, including duplicates from repeated Add calls, and leaves an emptied list
            // in the dictionary.
            if (activeViewDict.TryGetValue(trackableType, out _viewsList))
            {
                _viewsList.RemoveAll(_view => _view == this);
            }
        }
        /// <summary>
        /// The default show is instant and calls _onComplete synchronously. Overrides that animate
        /// must call _onComplete when done; otherwise isTransitionActive stays true and every later
        /// ShowView and HideView on this view is ignored.
        /// </summary>
        protected virtual void OnCustomShowView(Action _onComplete)
        {
            cgThisCanvasGroup.alpha = 1;
            cgThisCanvasGroup.interactable = true;
            cgThisCanvasGroup.blocksRaycasts = true;

            if (_onComplete != null)
            {
                _onComplete();
            }
        }
        protected virtual void OnCustomHideView(Action _onComplete)
        {
            cgThisCanvasGroup.alpha = 0;
            cgThisCanvasGroup.interactable = false;
            cgThisCanvasGroup.blocksRaycasts = false;

            if (_onComplete != null)
            {
                _onComplete();
            }
        }

        /// <summary>
        /// Creates the group's list on first use. There is no duplicate check, so adding the same
        /// view twice lists it twice.
        /// </summary>
        public static void Add(TrackableType _group, BaseTournamentViewPrototype _view)
        {
            if (!activeViewDict.ContainsKey(_group))
            {
                activeViewDict.Add(_group, new List<BaseTournamentViewPrototype>());
            }

            activeViewDict[_group].Add(_view);
        }
        /// <summary>
        /// Does nothing for an unknown group; otherwise it calls HideView(null) on each view, and
        /// views that are hidden or mid-transition ignore it.
        /// </summary>
        public static void HideAll(TrackableType _group)
        {
            if (activeViewDict.ContainsKey(_group))
            {
                List<BaseTournamentViewPrototype> _viewsList = activeViewDict[_group];

                for (int i = 0; i < _viewsList.Count; i++)
                {
                    _viewsList[i].HideView(null);
                }
            }
        }
        public static bool HasActiveTransition(TrackableType _group)
        {
            if (activeViewDict.ContainsKey(_group))
            {
                List<BaseTournamentViewPrototype> _viewsList = activeViewDict[_group];

                for (int i = 0; i < _viewsList.Count; i++)
                {
                    if (_viewsList[i].IsTransitionActive)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        public static bool HasActiveView(TrackableType _group)
        {
            if (activeViewDict.ContainsKey(_group))
            {
                List<BaseTournamentViewPrototype> _viewsList = activeViewDict[_group];

                for (int i = 0; i < _viewsList.Count; i++)
                {
                    if (_viewsList[i].IsActiveView)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Returns null, not an empty list, for a group never registered; otherwise it returns the
        /// live registry list itself, so changing it changes the registry.
        /// </summary>
        public static List<BaseTournamentViewPrototype> Get(TrackableType _group)
        {
            if (!activeViewDict.ContainsKey(_group))
            {
                return null;
            }

            return activeViewDict[_group];
        }

        /// <summary>
        /// Show current tournament landing page panel
        /// </summary>
        public void ShowView(Action _onComplete)
        {
            // Ignored when already shown or while a show or hide of this view is running, so
            // repeated calls cannot stack transitions.
            if (isActiveView || isTransitionActive)
            {
                return;
            }

            // Set before the events fire, so a listener that calls ShowView or HideView on this
            // view during OnViewOpening is ignored.
            isTransitionActive = true;
            OnViewOpening.Invoke();
            OnOpeningPanel();

            OnCustomShowView(() => {
                isActiveView = true;
                isTransitionActive = false;
                OnViewOpened.Invoke();
                OnOpenedPanel();

                if (_onComplete != null)
                {
                    _onComplete();
                }
            });
        }
        /// <summary>
        /// Hide current tournament landing page panel
        /// </summary>
        public void HideView(Action _onComplete)
        {
            if (!isActiveView || isTransitionActive)
            {
                return;
            }

            isTransitionActive = true;
            OnViewClosing.Invoke();
            OnClosingPanel();

            OnCustomHideView(() => {
                isActiveView = false;
                isTransitionActive = false;
                OnViewClosed.Invoke();
                OnClosedPanel();
                if (_onComplete != null)
                {
                    _onComplete();
                }
            });
        }

        /* Custom events */
        protected virtual void OnOpeningPanel() { }
        protected virtual void OnClosingPanel() { }
        protected virtual void OnOpenedPanel() { }
        protected virtual void OnClosedPanel() { }
    }
}
