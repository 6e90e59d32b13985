/*
 * Moves this object along a sequence of CubicBezierRoute curves in a coroutine, one route after
 * another, either forward or in reverse. StartMove sets direction and route order and restarts the
 * coroutine. ExecuteMovement advances the curve parameter each frame until RouteCompleted reports
 * the end of the current route, then moves on.
 */
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils.Motion
{
    public class CubicBezierRouteFollower : MonoBehaviour
    {
        [SerializeField] private CubicBezierRoute[] routes;
        [SerializeField] private float speedModifier;
        private int routeToGo;
        private float tParam;
        private Coroutine movementCr;
        /// <summary>
        /// 1 walks t from 0 to 1, -1 walks it from 1 to 0.
        /// </summary>
        private int directionMultiplier;
        /// <summary>
        /// Order in which routes are visited; in reverse with 3 routes it is [2, 1, 0].
        /// </summary>
        private int[] pathIndex;

        private void Awake()
        {
            routeToGo = 0;
            tParam = 0f;           
        }

        public void StartMove(bool forward)
        {
            if (forward)
            {
                directionMultiplier = 1;
                tParam = 0f;
            }
            else
            {
                directionMultiplier = -1;
                tParam = 1f;
            }

            pathIndex = new int[routes.Length];

            for (int i = 0; i < routes.Length; i++)
            {
                pathIndex[i] = forward ? i : (routes.Length - 1) - i;
            }

            if (movementCr != null)
            {
                // Stops a movement still running so two coroutines never write the position at
                // once.
                StopCoroutine(movementCr);
            }

            movementCr = StartCoroutine(ExecuteMovement());
        }

        private IEnumerator ExecuteMovement()
        {
            int executedRoute = 0;

            do
            {
                // Every route starts from its own endpoint for the chosen direction.
                tParam = directionMultiplier == -1 ? 1f : 0f;
                // Control points are read once per route, so moving them during travel has no
                // effect until the next route, and z is dropped, placing the object at z = 0.
                Vector2 p0 = routes[pathIndex[executedRoute]].ControlPoints[0].position;
                Vector2 p1 = routes[pathIndex[executedRoute]].ControlPoints[1].position;
                Vector2 p2 = routes[pathIndex[executedRoute]].ControlPoints[2].position;
                Vector2 p3 = routes[pathIndex[executedRoute]].ControlPoints[3].position;

                while (!RouteCompleted())
                {
                    // speedModifier is t per second, so 0.5 takes 2 seconds per route; at 0 t
                    // never changes and the first route never finishes.
                    tParam += Time.deltaTime * speedModifier * directionMultiplier;

                    // Clamping makes the object land exactly on the route's endpoint and lets
                    // RouteCompleted become true.
                    if (tParam > 1)
                    {
                        tParam = 1;
                    }
                    else if (tParam < 0)
                    {
                        tParam = 0;
                    }

                    transform.position = (Mathf.Pow(1 - tParam, 3) * p0) + 3 * Mathf.Pow(1 - tParam, 2) * tParam * p1 + 3 * (1 - tParam) * Mathf.Pow(tParam, 2) * p2 + Mathf.Pow(tParam, 3) * p3;

                    yield return new WaitForEndOfFrame();
                }

                executedRoute++;

            } while (executedRoute < routes.Length);
        }

        private bool RouteCompleted()
        {
            if (directionMultiplier == 1)
            {
                return tParam >= 1;
            }

            return tParam <= 0;
        }
    }
}
