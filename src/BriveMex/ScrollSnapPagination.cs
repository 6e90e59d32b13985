/*
 * Keeps a row of toggle bullets in step with a ScrollSnapBase, so each bullet marks a page and
 * tapping one scrolls to it. Init sizes the bullet list to the page count, hides the row for a
 * single page, subscribes to the scroller's page-change event and selects the bullet for the
 * current page. Page changes from the scroller switch bullets on through OnPageChange, and bullets
 * switched on by the user call back into GoToScreen.
 */
namespace BriveMex
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.UI.Extensions;

    public class ScrollSnapPagination : MonoBehaviour
    {
        [SerializeField]
        private GameObject paginationBullet;
        [SerializeField]
        private RectTransform paginationParent;
        private ScrollSnapBase scrollRect;
        private RectTransform pagination;
        private ToggleGroup paginationGroup;
        private Toggle[] paginationChildren;
        /// <summary>
        /// Stays true from Init until the next toggle change, so the bullet change made during Init
        /// does not move the scroller.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Once false, DisplayPagination ignores requests until Init sees more than one page again.
        /// </summary>
        private bool isActive = true;
        public void Init(ScrollSnapBase _scrollRect, int _page)
        {
            isInit = true;
            scrollRect = _scrollRect;
            paginationGroup = paginationParent.gameObject.GetComponent<ToggleGroup>();
            var _requestPage = _page;
            var _currentPagination = paginationParent.childCount;
            if (_currentPagination >= _requestPage)
            {
                // Extra bullets are removed from the end: with 5 bullets and 3 pages, indices 4
                // and 3 are destroyed.
                for (int i = _currentPagination - 1; i >= _requestPage; i--)
                {
                    Destroy(paginationParent.GetChild(i).gameObject);
                }
            }
            else if (_requestPage > 1)
            {
                // Missing bullets are added after the existing ones and joined to the group; with
                // 1 bullet and 4 pages, three are created. A request for a single page adds none.
                for (int i = _currentPagination; i < _requestPage; i++)
                {
                    GameObject _childPage = Instantiate(paginationBullet, paginationParent.transform);
                    Toggle _toggle = _childPage.GetComponent<Toggle>();
                    _toggle.onValueChanged.AddListener(ToggleChanged);
                    _toggle.group = paginationGroup;
                }
            }

            if (paginationParent.childCount == 0)
            {
                return;
            }

            if (_requestPage == 1)
            {
                // The row is hidden before isActive turns false, because DisplayPagination returns
                // early once it is false.
                DisplayPagination(false);
                isActive = false;
            }
            else if (!isActive)
            {
                // isActive is set first so that the following show call is not skipped.
                isActive = true;
                DisplayPagination(true);
            }

            // Removing the listener before adding it keeps repeated Init calls from subscribing
            // OnPageChange more than once.
            scrollRect.OnSelectionPageChangedEvent.RemoveListener(OnPageChange);
            scrollRect.OnSelectionPageChangedEvent.AddListener(OnPageChange);

            paginationChildren = paginationParent.gameObject.GetComponentsInChildren<Toggle>();
            // With switch-off disabled, one bullet always stays selected.
            paginationGroup.allowSwitchOff = false;
            OnPageChange(scrollRect.CurrentPage);
        }

        public void DisplayPagination(bool _show)
        {
            if (!isActive)
            {
                return;
            }

            paginationParent.transform.GetComponent<CanvasGroup>().EnableCanvasGroup(_show);
        }

        private void ToggleChanged(bool _value)
        {
            if (_value && !isInit && paginationChildren.Length > 0)
            {
                for (int i = 0; i < paginationChildren.Length; i++)
                {
                    // The index of the first bullet that is on is taken as the page to show.
                    if (paginationChildren[i].isOn)
                    {
                        GoToScreen(i);
                        break;
                    }
                }
            }
            if (isInit)
            {
                isInit = false;
            }
        }

        private void OnPageChange(int _page)
        {
            // Pages beyond the bullet count are ignored.
            if (_page < paginationChildren.Length)
            {
                paginationChildren[_page].isOn = true;
            }
        }

        public void GoToScreen(int _page)
        {
            scrollRect.GoToScreen(_page);
        }
    }
}
