/*
 * Spawns copies of a prefab at random local positions inside a rectangle centred on this
 * transform, one per spawnInterval while spawning is on. Copies come from a pool that Awake
 * pre-fills and that grows whenever every pooled object is active. Each spawned copy is
 * deactivated after liveTime seconds by a coroutine, which returns it to the pool. Execute starts
 * the timer from zero, and Stop only halts new spawns, leaving live copies to expire on schedule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class GameObjectSpawner : MonoBehaviour
	{

        [SerializeField] private int poolSize = 10;
        [SerializeField] private GameObject objectReference = null;
		[SerializeField] private float liveTime = 0f;

		[SerializeField] private Vector2 spawnAreaVector = Vector2.zero;
		private List<GameObject> objectPool = null;
		/// <summary>
		/// Half extents of spawnAreaVector; a 200×100 area gives x in -100..100 and y in -50..50.
		/// </summary>
		private float spawnAreaHalfx = 0f;
		private float spawnAreaHalfy = 0f;

		[SerializeField] private float spawnInterval = 0f;
		private bool spawning = false;
		private float spawnCounter = 0f;

		private List<GameObject> spawnedObject;

		void Awake ()
		{
			spawnAreaHalfx = spawnAreaVector.x / 2f;
			spawnAreaHalfy = spawnAreaVector.y / 2f;

			objectPool = new List<GameObject> ();
			spawnedObject = new List<GameObject> ();

			for (int i = 0; i < poolSize; i++)
			{
				objectPool.Add (InstantiateObject ());
			}
		}

		void Update ()
		{
			if (spawning)
			{
				// Since Execute zeroes the counter, a positive interval delays the first spawn by
				// about one interval, while an interval of 0 spawns every frame.
				if (spawnCounter >= spawnInterval)
				{
					SpawnObject ();
					spawnCounter = 0;
				}

				spawnCounter += Time.deltaTime;
			}

		}

		public void Execute ()
		{
			spawning = true;
			spawnCounter = 0f;
		}

		public void Stop ()
		{
			spawning = false;
		}

		void SpawnObject ()
		{
			var spawnedObject = GetObject ();
			spawnedObject.transform.localPosition = new Vector2 (Random.Range (-spawnAreaHalfx,spawnAreaHalfx),Random.Range (-spawnAreaHalfy,spawnAreaHalfy));
			this.spawnedObject.Add (spawnedObject);

			StartCoroutine (DestroyGeneratedObject (spawnedObject, liveTime));
		}

		GameObject GetObject ()
		{
			for (int i = 0; i < objectPool.Count; i++)
			{
				if (!objectPool[i].gameObject.activeSelf)
				{
					objectPool[i].gameObject.SetActive (true);
					return objectPool[i];
				}
			}

			// Every pooled object is active, so the pool grows by one.
			var tarObject = InstantiateObject ();
			tarObject.gameObject.SetActive (true);
			objectPool.Add (tarObject);
			return tarObject;
		}

		void UnSpawnObject (GameObject targetObject)
        {
			targetObject.gameObject.SetActive (false);
        }

		GameObject InstantiateObject ()
		{
			var targetObject = Instantiate (objectReference.gameObject);
			// Parenting under the spawner makes the random position local to it; scale is reset to
			// one after reparenting.
			targetObject.transform.SetParent (transform);
			targetObject.transform.localScale = Vector3.one;
			targetObject.gameObject.SetActive (false);
			return targetObject;
		}

		IEnumerator DestroyGeneratedObject (GameObject targetObject, float liveTime)
        {
			yield return new WaitForSeconds (liveTime);
			// Deactivating rather than destroying lets GetObject hand the object out again.
			UnSpawnObject (targetObject);
        }
	}

}
