/*
 * Groups special event nodes into pages of up to three inside a horizontal scroll-snap view, and
 * slides the list into view when its button is pressed. InsertEvent fills the current page,
 * creating a new page from the prefab under the content parent that Start caches from the scroll
 * rect. It also reveals the hidden activation button and refreshes the snap layout.
 * ShowSpecialEventList builds the pagination from the page count gathered by the inserts, then
 * animates the panel upward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace BriveMex {
    public class SpecialEventListController : MonoBehaviour {
        /// <summary>
        /// Nodes per page; the fourth insert starts page two.
        /// </summary>
        const int MAX_ITEM = 3;
        const float transitionOffset = 100.0f;

        [Space (10f)]
        [Header ("Ui container reference")]

        [SerializeField]
        private Button btnActiveSpecialEvent = null;
        [SerializeField]
        private RectTransform mTargetParent = null;
        [SerializeField]
        private HorizontalScrollSnap mHorizontalScrollSnap = null;
        [SerializeField]
        private ScrollSnapPagination mPagination = null;
        private RectTransform mContentParent = null;

        [Space (10f)]
        [Header ("Prefabs reference")]
        [SerializeField]
        private GameObject eventDataPage = null;

        private int currentObjCount;
        private int totalPage;

        private bool isShow;
        private GameObject currentObjParent;
        private void Start () {
            if (mHorizontalScrollSnap != null) {
                mContentParent = mHorizontalScrollSnap._scroll_rect.content;
            }
            if (btnActiveSpecialEvent != null) {
                btnActiveSpecialEvent.gameObject.SetActive (false);
                btnActiveSpecialEvent.onClick.AddListener (ShowSpecialEventList);
            }
        }
        
        public void InsertEvent (SpecialEventNode _eventNode, bool _asFirst = false) {
            // The first call has no page yet, so it creates one; after three inserts the count is
            // 3, and the next insert resets it to 0 and raises totalPage to 2.
            if (currentObjParent == null || currentObjCount >= MAX_ITEM)
            {
                currentObjCount = 0;
                totalPage += 1;

                currentObjParent = Instantiate<GameObject> (eventDataPage, mContentParent);
            }

            // Passing false keeps the node's local transform values relative to the page instead
            // of preserving its world placement.
            _eventNode.transform.SetParent (currentObjParent.transform, false);
            _eventNode.transform.localScale = Vector3.one;
            // _asFirst moves the node only to the front of the current page, not of the whole
            // list.
            if (_asFirst) {
                _eventNode.transform.SetAsFirstSibling ();
            }
            if (!btnActiveSpecialEvent.gameObject.activeInHierarchy) {
                btnActiveSpecialEvent.gameObject.SetActive (true);
            }

            // Horizontal dragging is enabled only once a second page exists.
            mHorizontalScrollSnap._scroll_rect.horizontal = totalPage > 1;
            mHorizontalScrollSnap.UpdateLayout ();
            currentObjCount++;
        }

        private void ShowSpecialEventList () {
            // isShow ignores further clicks until the slide-in tween completes.
            if(isShow) { return; }
            isShow = true;
            // The list slides in from below, with a bullet per page.
            mPagination.Init (mHorizontalScrollSnap, totalPage);
            // Starts the panel its own height plus transitionOffset below y=0, e.g. height 400
            // gives -500, then tweens to 0 over 0.25 s with an overshoot ease.
            mTargetParent.localPosition = new Vector3 (mTargetParent.localPosition.x, -mTargetParent.rect.height - transitionOffset, 0f);
            LeanTween.moveLocalY (mTargetParent.gameObject, 0f, .25f).setEaseOutBack ().setOnComplete (() => {
                isShow = false;
            });
        }
    }
}
