/*
 * Adds a Transform extension that finds a descendant by name, trying direct lookup first, then
 * searching each child's subtree depth-first in child order.
 */
using UnityEngine;

namespace Fenrivia.Arcade
{
    public static class ArcadeUtilities
    {
        
        public static Transform FindDeepChild(this Transform aParent, string aName)
        {
            var result = aParent.Find(aName);
            if (result != null)
                return result;
            foreach(Transform child in aParent)
            {
                result = child.FindDeepChild(aName);
                if (result != null)
                    return result;
            }
            // Null when no descendant at any depth has that name.
            return null;
        }
        
    }
}
