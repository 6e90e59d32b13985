/*
 * Deactivates its own GameObject aliveTime seconds after each enable. Enabling again restarts the
 * countdown from the full time, and disabling stops a pending countdown.
 */
using System.Collections;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class AutoDisable : MonoBehaviour
    {
        // data
        [SerializeField]
        private float aliveTime = 0.1f;

        private Coroutine aliveCR;

        // methods
        private void OnEnable()
        {
            // A countdown left over from an earlier enable is stopped so that only one timer runs.
            // For example, with aliveTime 0.1 and a re-enable at 0.05 s, the object hides 0.1 s
            // after the re-enable.
            if (this.aliveCR != null)
            {
                this.StopCoroutine(this.aliveCR);
            }
            this.aliveCR = this.StartCoroutine(this.Disable());
        }

        private IEnumerator Disable()
        {
            yield return new WaitForSeconds(this.aliveTime);

            this.gameObject.SetActive(false);

            this.aliveCR = null;
        }

        private void OnDisable()
        {
            if (this.aliveCR != null)
            {
                this.StopCoroutine(this.aliveCR);
            }
        }
    }
}
