/*
 * Switches between tournament views by integer id, keeps the current and previous ids, and updates
 * the look of the matching navigator elements. In Awake each navigator registers itself in a
 * static dictionary under its trackable type, binds its elements and makes itself the handler of
 * its listed views; Start can then open the initial view. NavigateTo does nothing while a view
 * transition for the same trackable type is running, and ChangeTab hides the previous view before
 * it shows the next. The static CurrentActive keeps the trackable type of whichever navigator last
 * navigated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public abstract class BaseTournamentNavigatorPrototype : MonoBehaviour
    {
        /// <summary>
        /// Matched against ViewNavigationProperties.type and against the string each element
        /// returns from GetData.
        /// </summary>
        [SerializeField]
        protected int initialViewId = 0;

        [Header("BaseTournamentNavigatorPrototype Attributes")]
        [SerializeField]
        protected TrackableType targetTrackableType = TrackableType.NONE;

        [SerializeField]
        protected bool hasExecuteInitial = true;

        /// <summary>
        /// When false, navigating to the view already shown is ignored unless
        /// AllowOnceNavigateSamePage was called first.
        /// </summary>
        [SerializeField]
        protected bool hasAllowNavigateSameView = true;

        [SerializeField]
        private List<BaseNavigatorElementPrototype> navigatorElementList = new List<BaseNavigatorElementPrototype>();

        [SerializeField]
        private List<ViewNavigationProperties> viewPropertiesList = new List<ViewNavigationProperties>();

        /// <summary>
        /// Shared by all navigators, with one entry for each TrackableType; a later registration
        /// under the same type replaces the earlier one.
        /// </summary>
        public static Dictionary<TrackableType, BaseTournamentNavigatorPrototype> activeNavigatorDict =
            new Dictionary<TrackableType, BaseTournamentNavigatorPrototype>();

        public static TrackableType CurrentActive = TrackableType.NONE;
        
        /// <summary>
        /// -1 means no view; ChangeTab skips the view lookup for -1.
        /// </summary>
        private int _previousViewId = -1;
        private int _currentViewId = -1;
        private bool _hasTempAllowNavigateSameView = false;


        [Serializable]
        public class ViewNavigationProperties
        {
            [SerializeField]
            public BaseTournamentViewPrototype view;

            /// <summary>
            /// The view id that NavigateTo and ChangeTab look up, and that elements match through
            /// GetData.
            /// </summary>
            [SerializeField]
            public int type = -1;

            /// <summary>
            /// Element Initialize methods read this to set whether their button is interactable.
            /// </summary>
            [SerializeField]
            public bool enabled = true;
        }

        public static void Add(TrackableType _group, BaseTournamentNavigatorPrototype _navigator)
        {
            // Creates the key if needed and then overwrites it, so the most recent navigator for a
            // type wins.
            if (!activeNavigatorDict.ContainsKey(_group)) activeNavigatorDict.Add(_group, null);
            activeNavigatorDict[_group] = _navigator;
        }

        public static BaseTournamentNavigatorPrototype Get(TrackableType _group)
        {
            if (!activeNavigatorDict.ContainsKey(_group)) return null;
            return activeNavigatorDict[_group];
        }

        protected virtual void Awake()
        {
            // Registering in Awake lets other components find this navigator with Get from their
            // Start.
            Add(targetTrackableType, this);

            for (int i = 0; i < navigatorElementList.Count; i++)
            {
                if (navigatorElementList[i] != null)
                {
                    // Element Initialize methods call back into GetNavigatorProperties, which
                    // reads the serialized view list, so that list is already available here.
                    navigatorElementList[i].Initialize(this);
                }
            }

            //Assign this navigator as the handler of every listed view
            for (int i = 0; i < viewPropertiesList.Count; i++)
            {
                if (viewPropertiesList[i] != null && viewPropertiesList[i].view != null)
                {
                    viewPropertiesList[i].view.NavigatorHandler = this;
                }
            }
        }

        protected virtual void Start()
        {
            if (hasExecuteInitial) NavigateTo(initialViewId);
        }

        protected void ActiveThisAndDeActiveOtherNavigatorElements(BaseNavigatorElementPrototype _active)
        {
            for (int i = 0; i < navigatorElementList.Count; i++)
            {
                // Elements are matched by their GetData string, so every element that reports the
                // same key as _active is activated.
                if (navigatorElementList[i].GetData() == _active.GetData())
                {
                    navigatorElementList[i].SetActiveCondition();
                }
                else
                {
                    navigatorElementList[i].SetDeActiveCondition();
                }
            }
        }

        public void DeActiveAllNavigatorElements()
        {
            for (int i = 0; i < navigatorElementList.Count; i++)
            {
                navigatorElementList[i].SetDeActiveCondition();
            }
        }

        public BaseNavigatorElementPrototype GetNavigatorElement(string _data)
        {
            for (int i = 0; i < navigatorElementList.Count; i++)
            {
                if (navigatorElementList[i].GetData() == _data)
                {
                    return navigatorElementList[i];
                }
            }

            return null;
        }

        public ViewNavigationProperties GetNavigatorProperties(string _data)
        {
            for (int i = 0; i < viewPropertiesList.Count; i++)
            {
                // int.Parse throws FormatException on a non-numeric key, and the key is parsed
                // again for each entry compared.
                if (viewPropertiesList[i].type == int.Parse(_data))
                {
                    return viewPropertiesList[i];
                }
            }

            return null;
        }

        public void NavigateTo(int _viewId)
        {
            NavigateTo(_viewId.ToString());
        }

        public void NavigateTo(string _viewId)
        {
            // Parsing happens before any check, so a non-numeric id throws even when navigation
            // would be refused.
            int viewId = int.Parse(_viewId);

            // A request that arrives during a transition is dropped, not queued.
            if (BaseTournamentViewPrototype.HasActiveTransition(targetTrackableType)) return;

            if (!hasAllowNavigateSameView && !_hasTempAllowNavigateSameView)
            {
                if (_currentViewId == viewId)
                {
                    return;
                }
            }

            // The one-shot allowance is used up by the next navigation that gets this far, even
            // one to a different view.
            if (_hasTempAllowNavigateSameView)
            {
                _hasTempAllowNavigateSameView = false;
            }

            // For example, going from view 2 to view 5 leaves previous 2 and current 5;
            // NavigateToPrevious then goes to 2 and sets previous to 5, so repeated back steps
            // swap between the two.
            _previousViewId = _currentViewId;
            _currentViewId = viewId;

            CurrentActive = targetTrackableType;

            BaseNavigatorElementPrototype _activeElement = GetNavigatorElement(_viewId);
            if (_activeElement)
            {
                ActiveThisAndDeActiveOtherNavigatorElements(_activeElement);
            }

            ChangeTab(_previousViewId, _currentViewId);
        }

        public void NavigateToPrevious()
        {
            // After only one navigation _previousViewId is still -1, so ChangeTab finds no next
            // view and logs "Invalid view".
            NavigateTo(_previousViewId.ToString());
        }

        public void NavigateToInitial()
        {
            NavigateTo(initialViewId.ToString());
        }

        /// <summary>
        /// For example, UpdateButtonActiveCondition(1, 3) enables the elements whose data is "1" or
        /// "3" and disables all others; calling it with no ids disables every element.
        /// </summary>
        public void UpdateButtonActiveCondition(params int[] _buttonId)
        {
            for (int i = 0; i < navigatorElementList.Count; i++)
            {
                bool foundActiveButton = false;

                for (int j = 0; j < _buttonId.Length; j++)
                {
                    if (navigatorElementList[i].GetData() == _buttonId[j].ToString())
                    {
                        foundActiveButton = true;
                        break;
                    }
                }

                if (foundActiveButton)
                {
                    navigatorElementList[i].SetEnableCondition();
                }
                else
                {
                    navigatorElementList[i].SetDisableCondition();
                }
            }
        }

        public void AllowOnceNavigateSamePage()
        {
            // When same-view navigation is always allowed, the one-shot flag is not needed.
            if (hasAllowNavigateSameView) return;
            _hasTempAllowNavigateSameView = true;
        }

        void ChangeTab(int _prev, int _curr)
        {
            BaseTournamentViewPrototype _previousTab = null;
            BaseTournamentViewPrototype _nextTab = null;

            if (_prev != -1)
            {
                // First throws InvalidOperationException when no entry has this type.
                _previousTab = viewPropertiesList
                    .First((ViewNavigationProperties _element) => _element.type == _prev).view;
            }

            if (_curr != -1)
            {
                _nextTab = viewPropertiesList
                    .First((ViewNavigationProperties _element) => _element.type == _curr).view;
            }

            // If the previous view is not currently active, the next view is shown directly
            // without waiting for a hide.
            if (_previousTab != null && _nextTab != null && _previousTab.IsActiveView)
            {
                // The next view is shown only after the previous one finishes hiding; a previous
                // view already hidden is skipped.
                _previousTab.HideView(() => { _nextTab.ShowView(null); });
            }
            else if (_nextTab != null)
            {
                _nextTab.ShowView(null);
            }
            else
            {
                Debug.LogError("Invalid view");
            }
        }
    }
}
