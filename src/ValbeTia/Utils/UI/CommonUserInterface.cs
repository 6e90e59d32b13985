/*
 * Turns a horizontal ScrollRect into a pager: every grid cell is sized to the viewport, and when a
 * drag ends the content snaps to a whole page through the UISnapper on the content holder.
 * SnappableScrollRect picks the page from the content's anchored x and lets a quick swipe advance
 * one page from the current one. It reports each chosen page to the registered callback as the
 * snap starts. UISnapper moves its anchored position linearly to the target over snapDuration
 * seconds and calls its own callback on arrival.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace ValbeTia.Utils.UI
{
    public class SnappableScrollRect : ScrollRect
    {
        [SerializeField]
        private GridLayoutGroup contentHolder;

        //size
        private float contentWidth;
        private float contentHeight;

        //snapper
        private UISnapper contentHolderSnapper;

        private RectTransform contentHolderRectTransform;
        private Action<int> onSnapTargetAssigned;

        //check index
        private int currentIndex;

        private Vector2 dragStartPos;
        private float dragStartTime;
        private float swipeSwitchIndexThresholdSpeed = 50f;

        protected override void Awake()
        {
            base.Awake();
            contentHolderSnapper = contentHolder.GetComponent<UISnapper>();
            contentHolderRectTransform = contentHolder.GetComponent<RectTransform>();
        }

        protected override void Start()
        {
            base.Start();
            CaptureContentSize();
        }

        /// <summary>
        /// Makes each grid cell the viewport's size, so page i begins at i times contentWidth; the
        /// page calculations below depend on contentWidth, which Start sets here.
        /// </summary>
        public void CaptureContentSize()
        {
            contentWidth = GetComponent<RectTransform>().rect.width;
            contentHeight = GetComponent<RectTransform>().rect.height;
            contentHolder.cellSize = new Vector2(contentWidth, contentHeight);
        }

        public void SetupCallBacks(Action<int> onSnapTargetAssigned)
        {
            this.onSnapTargetAssigned = onSnapTargetAssigned;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            dragStartPos = eventData.position;
            dragStartTime = Time.realtimeSinceStartup;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);
            // Nearest page to where the drag left the content.
            int calculatedPosIndex = CalculateBelongedPosIndex(contentHolder.GetComponent<RectTransform>().anchoredPosition);
            // Swipe speed counts only when the drag stayed on the current page; if it already
            // reached another page, that page is used as it is.
            if (calculatedPosIndex == currentIndex)
            {
                bool isToRight;
                bool overThreshold = IsSwipeSpeedExceedMinThreshold(eventData.position, Time.realtimeSinceStartup, out isToRight);
                if (overThreshold)
                {
                    if (isToRight)
                    {
                        calculatedPosIndex++;
                    }
                    else
                    {
                        calculatedPosIndex--;
                    }

                    // Clamping keeps a fast swipe on the first or last page from moving past the
                    // ends.
                    calculatedPosIndex = Mathf.Clamp(calculatedPosIndex, 0, contentHolder.transform.childCount - 1);
                    SnapContentHolderByPosIndex(calculatedPosIndex);
                }
                else
                {
                    SnapContentHolderByPosIndex(calculatedPosIndex);
                }
            }
            else
            {
                SnapContentHolderByPosIndex(calculatedPosIndex);
            }
        }

        /// <summary>
        /// Records the page, starts the animated move to it and calls the callback right away,
        /// before the snap finishes.
        /// </summary>
        public void SnapContentHolderByPosIndex(int posIndex)
        {
            currentIndex = posIndex;
            float targetPosX = GetPosIndexXPosition(posIndex);
            contentHolderSnapper.StartSnaping(new Vector2(targetPosX, contentHolderRectTransform.anchoredPosition.y));
            if (onSnapTargetAssigned != null)
            {
                onSnapTargetAssigned(posIndex);
            }
        }

        /// <summary>
        /// Pages sit at x = 0, -w, -2w, so adding half a page and truncating rounds to the nearest
        /// one: with width 800, x = -1000 gives (1000 + 400) / 800 = 1.75, page 1, and x = -1300
        /// gives 2.125, page 2, clamped to the existing children.
        /// </summary>
        private int CalculateBelongedPosIndex(Vector3 anchoredPos)
        {
            float calculateXAnchoredPos = -anchoredPos.x;
            int currentIndex = (int)((calculateXAnchoredPos + contentWidth / 2f) / contentWidth);
            currentIndex = Mathf.Clamp(currentIndex, 0, contentHolder.transform.childCount - 1);
            return currentIndex;
        }

        private float GetPosIndexXPosition(int posIndex)
        {
            // Equals -posIndex * contentWidth: page 2 at width 800 sits at -1600.
            return -((posIndex + 1) * contentWidth - contentWidth);
        }

        private void DirectSetContentHolderPosByIndex(int posIndex)
        {
            float x = GetPosIndexXPosition(posIndex);
            contentHolderRectTransform.anchoredPosition = new Vector2(x, contentHolderRectTransform.anchoredPosition.y);
        }

        /// <summary>
        /// Speed is horizontal screen pixels per second since OnBeginDrag: dragging 120 pixels left
        /// in 0.2 seconds gives 600, above the 50 threshold. isToRight is true when the pointer
        /// moved left or not at all, which selects the next, higher page.
        /// </summary>
        private bool IsSwipeSpeedExceedMinThreshold(Vector2 currentPos, float currentTime, out bool isToRight)
        {
            isToRight = (currentPos - dragStartPos).x > 0 ? false : true;
            float calculatedSpeed = Mathf.Abs((currentPos - dragStartPos).x / (currentTime - dragStartTime));
            return calculatedSpeed >= swipeSwitchIndexThresholdSpeed ? true : false;
        }
    }

    public class UISnapper : MonoBehaviour
    {
        [SerializeField]
        private float snapDuration;

        [SerializeField]
        private AnimationCurve snapCurve;

        private Vector2 startPos;
        private Vector2 targetedPos;

        private bool snapping;
        float snapCounter;
        private RectTransform rectTransform;

        private Action snappedCallback;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Calling this during a snap restarts from the current position with the counter at zero.
        /// </summary>
        public void StartSnaping(Vector2 targetedPos)
        {
            startPos = rectTransform.anchoredPosition;
            this.targetedPos = targetedPos;
            snapCounter = 0;
            snapping = true;
        }

        public void SetupCallback(Action snappedCallback)
        {
            this.snappedCallback = snappedCallback;
        }

        /// <summary>
        /// The position uses the counter before it advances, so the first frame stays at the start.
        /// On the frame where the counter reaches snapDuration the ratio can exceed 1, but
        /// Vector2.Lerp clamps it, so the move lands on the target right after the callback.
        /// </summary>
        void Update()
        {
            if (snapping)
            {
                if (snapCounter >= snapDuration)
                {
                    snapping = false;
                    if (snappedCallback != null)
                    {
                        snappedCallback();
                    }
                }

                rectTransform.anchoredPosition = Vector2.Lerp(startPos, targetedPos, snapCounter / snapDuration);
                snapCounter += Time.deltaTime;
            }
        }

    }
}
