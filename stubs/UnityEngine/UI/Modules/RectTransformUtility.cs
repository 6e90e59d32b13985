// Stand-in for the Unity engine: RectTransformUtility, screen points mapped onto a RectTransform's plane.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (rect == null)
            {
                worldPoint = Vector3.zero;
                return false;
            }
            if (cam == null)
            {
                // Screen-space overlay: screen pixels are world units on the canvas plane.
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            // Unity intersects a ray with the rect's plane; this stub projects at the z gap,
            // ignoring rotation, and always returns true.
            float depth = rect.position.z - cam.transform.position.z;
            worldPoint = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, depth));
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                localPoint = Vector2.zero;
                return false;
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
