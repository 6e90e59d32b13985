/*
 * Tracks the contents of a holder transform against a container RectTransform. It can shift the
 * holder so a chosen child sits on the container's pivot, compute that shift without applying it,
 * and list which children overlap the container vertically.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RectTransformContainerHelper : MonoBehaviour
    {
        [SerializeField] private RectTransform containerRT;
        [SerializeField] private Transform holderTransform;
        private Vector2 containerExtend;

        private void Awake()
        {
            // Half width and height, computed once in Awake, so later size changes to the
            // container are not reflected.
            containerExtend = new Vector2(containerRT.rect.width / 2f, containerRT.rect.height / 2f);
        }

        public bool HasChild()
        {
            return holderTransform.childCount > 0;
        }

        /// <summary>
        /// Specify which contentIndex of container(Holder) should be inside on top of container with static position.
        /// IMPORTANT : This method does not check contentIndex is inside container or not. Manual check is required before use it.
        /// </summary>
        /// <param name="contentIndex">Index of container's content</param>
        public void OffsetYToContentPos(int contentIndex)
        {
            Transform target = holderTransform.GetChild(contentIndex);

            Vector3 offset = target.position - containerRT.transform.position;

            // Subtracts the whole world-space offset, not only y, so the child's pivot ends up
            // exactly on the container's pivot.
            holderTransform.position = holderTransform.position - offset;
        }

        public Vector3 GetContentOffsetDestinatedWorldPos(int contentIndex)
        {
            // An index past the last child returns Vector3.negativeInfinity as a signal that there
            // is no such child.
            if (contentIndex >= holderTransform.childCount)
            {
                return Vector3.negativeInfinity;
            }

            Transform target = holderTransform.GetChild(contentIndex);

            Vector3 offset = target.position - containerRT.transform.position;

            // Same destination that OffsetYToContentPos would apply, returned so the caller can
            // tween to it instead.
            return holderTransform.position - offset;
        }

        public List<RectTransform> GetChildsInsideContainerByY()
        {
            var returnList = new List<RectTransform>();

            for (int i = 0; i < holderTransform.childCount; i++)
            {
                RectTransform item = holderTransform.GetChild(i).GetComponent<RectTransform>();

                if (IsContainedByY(item))
                {
                    returnList.Add(item);
                }
            }

            return returnList;
        }

        public bool IsContainedByY(RectTransform itemRT)
        {
            // The item's centre is taken into the container's local space; the allowed range is
            // plus or minus half the container height around the container's pivot.
            Vector3 itemCenterInContainer = containerRT.transform.InverseTransformPoint(itemRT.position);

            Vector2 itemExtend = new Vector2(itemRT.rect.width / 2f, itemRT.rect.height / 2f);
            // Partial overlap counts: with a container height of 200 (range −100 to 100), a
            // 50-high item centred at y 120 has its bottom at 95, which is within the range, so it
            // is contained.
            if (itemCenterInContainer.y + itemExtend.y >= -containerExtend.y && 
                itemCenterInContainer.y - itemExtend.y <= containerExtend.y)
            {
                return true;
            }

            return false;
        }
    }
}
