/*
 * Holds the transforms that define one cubic Bézier curve and, when enabled, draws it in the scene
 * view. Only the first four control points are used, and CubicBezierRouteFollower reads them
 * through ControlPoints.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils.Motion
{
    public class CubicBezierRoute : MonoBehaviour
    {
        [SerializeField] private Transform[] controlPoints;
        [SerializeField] private bool drawGizmos;
        private Vector2 gizmosPosition;

        public Transform[] ControlPoints { get { return controlPoints; } }

        private void OnDrawGizmos()
        {
            if (drawGizmos && controlPoints != null && controlPoints.Length >= 4)
            {
                for (float t = 0; t <= 1; t += 0.025f)
                {
                    // Cubic Bézier formula (1−t)³P0 + 3(1−t)²tP1 + 3(1−t)t²P2 + t³P3; storing the
                    // result in a Vector2 drops z, so the preview lies in the XY plane.
                    gizmosPosition = (Mathf.Pow(1 - t, 3) * controlPoints[0].position) + 3 * Mathf.Pow(1 - t, 2) * t * controlPoints[1].position + 3 * (1 - t) * Mathf.Pow(t, 2) * controlPoints[2].position + Mathf.Pow(t, 3) * controlPoints[3].position;

                    Gizmos.DrawSphere(gizmosPosition, 0.025f);
                }

                // Draws the two handle lines, P0 to P1 and P2 to P3, also flattened to z = 0.
                Gizmos.DrawLine(new Vector2(controlPoints[0].position.x, controlPoints[0].position.y), new Vector2(controlPoints[1].position.x, controlPoints[1].position.y));
                Gizmos.DrawLine(new Vector2(controlPoints[2].position.x, controlPoints[2].position.y), new Vector2(controlPoints[3].position.x, controlPoints[3].position.y));
            }
        }
    }
}
