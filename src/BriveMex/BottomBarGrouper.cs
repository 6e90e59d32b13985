/*
 * Moves the active child RectTransforms into the parent containers in order, filling one parent
 * before going on to the next, and optionally spawns a divider prefab after each child until that
 * parent holds its share of dividers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BriveMex
{
    public class BottomBarGrouper : MonoBehaviour
    {
        [Space(5)]
        [Header("Targeted RectTransform Object")]
        [SerializeField] private RectTransform[] targetParents;
        [SerializeField] private RectTransform[] childTransforms;

        [SerializeField] private GameObject dividerPrefab;


        private void Start()
        {
            Setup();
        }

        private void Setup()
        {
            // Children inactive in the hierarchy stay where they are and do not count toward the
            // split.
            List<RectTransform> activeRectChild = childTransforms.ToList().FindAll(x => x.gameObject.activeInHierarchy);
            // Rounded-up split: 6 children over 2 parents gives 3 per parent with 2 dividers, so a
            // parent counts as full at 5 children.
            int maxChildPerParent = (activeRectChild.Count + targetParents.Length - 1) / targetParents.Length;
            int maxDividerPerParent = maxChildPerParent - 1;
            int currentParentIndex = 0;
            int dividerSpawnd = 0;

            foreach (RectTransform rectChildTarget in activeRectChild)
            {
                rectChildTarget.SetParent(targetParents[currentParentIndex].transform, false);

                if (dividerPrefab != null)
                {
                    // With 5 children over 2 parents (3 per parent, 2 dividers), the second parent
                    // gets child, divider, child, divider, so a parent that is not full ends with
                    // a divider.
                    if (dividerSpawnd < maxDividerPerParent)
                    {
                        GameObject generatedDivider = Instantiate(dividerPrefab, targetParents[currentParentIndex].transform);
                        dividerSpawnd += 1;
                    }
                }

                // childCount also counts the spawned dividers, so a parent fills as child,
                // divider, child, divider, child; the divider count is then reset for the next
                // parent.
                if (targetParents[currentParentIndex].childCount == maxChildPerParent+maxDividerPerParent)
                {
                    currentParentIndex += 1;
                    dividerSpawnd = 0;
                }
            }
        }
    }
}
