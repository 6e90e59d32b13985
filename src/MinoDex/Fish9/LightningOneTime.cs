// Joined from MinoDex.Fish5.LightningOneTime (written from its caller PoolView there), namespace changed to MinoDex.Fish9: the lightning / magnet effect of weapons 10 and 11.
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish9
{
    /// <summary>
    /// Sits on the effect prefab PoolView spawns where the first fish was caught. Each AddLightning
    /// draws a bolt from here to a caught fish; the magnet form also shows the hole the fish are
    /// pulled into. The sound loops until StopSound.
    /// </summary>
    public class LightningOneTime : MonoBehaviour
    {
        public GameObject lightningPrefab;
        public GameObject hole;
        public AudioSource audioSource;

        List<Transform> targets = new List<Transform>();
        List<GameObject> bolts = new List<GameObject>();

        public void AddLightning(Transform target)
        {
            targets.Add(target);
            GameObject bolt = lightningPrefab != null ? Instantiate(lightningPrefab, transform) : new GameObject("Lightning");
            bolt.transform.SetParent(transform, false);
            bolts.Add(bolt);
            AimBolt(bolt.transform, target);
        }

        public void EnableHole()
        {
            if (hole != null)
            {
                hole.SetActive(true);
            }
        }

        public void PlaySound(float volume)
        {
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }
            if (audioSource != null)
            {
                audioSource.volume = volume;
                audioSource.loop = true;
                audioSource.Play();
            }
        }

        public void StopSound()
        {
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }

        void Update()
        {
            for (int i = 0; i < bolts.Count; i++)
            {
                if (bolts[i] != null)
                {
                    bolts[i].SetActive(targets[i] != null);
                    if (targets[i] != null)
                    {
                        AimBolt(bolts[i].transform, targets[i]);
                    }
                }
            }
        }

        void AimBolt(Transform bolt, Transform target)
        {
            if (target == null)
            {
                return;
            }
            Vector2 diff = target.position - transform.position;
            bolt.position = transform.position;
            bolt.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90);
            bolt.localScale = new Vector3(1f, diff.magnitude, 1f);
        }
    }
}
