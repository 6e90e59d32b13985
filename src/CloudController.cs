/*
 * Spawns pooled cloud objects onto a UI canvas at a rate set per cloud type, drifts each one
 * sideways, and hands it back to the pool once it has crossed the canvas. Awake works out half the
 * canvas width and each type's spawn interval, then fills the pool. Start spawns one cloud for
 * each type flagged to preload. Each Update first advances the spawn timers, then moves and
 * retires clouds. The cloudProperties entries hold the running timers, and generatedClouds lists
 * the clouds in flight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CloudController : MonoBehaviour
{
	[SerializeField] private ObjectPool objectPool;
	public RectTransform canvas;

	[SerializeField] private CloudProperties[] cloudProperties;
	/// <summary>
	/// Clouds currently moving; SpawnSingleCloud adds entries and MoveClouds removes them once they
	/// pass the far edge.
	/// </summary>
	private List<GeneratedCloud> generatedClouds;
	private float screenX;

	[Serializable]
	public class CloudProperties
	{
		public GameObject cloudPrefabs;
		public float minPositionY;
		public float maxPositionY;
		public float minSpeed;
		public float maxSpeed;
		public float minScale;
		public float maxScale;
		public int direction;
		public float rate;
		[HideInInspector] public float spawnTime;
		[HideInInspector] public float timer;
		public bool preLoadFirst;
	}

	public class GeneratedCloud
	{
		public GameObject cloud;
		public float speed;
		public int direction;
		/// <summary>
		/// Minus half the scaled cloud width, which pushes both the start and retire positions half
		/// a cloud beyond the canvas edge.
		/// </summary>
		public float Offset;

		public GeneratedCloud(GameObject cloud, float moveSpeed, int moveDirection, float offsetPositionX)
		{
			this.cloud = cloud;
			speed = moveSpeed;
			direction = moveDirection;
			Offset = offsetPositionX;
		}
	}

	[Serializable]
	public class ObjectPool
	{
		public Transform transformHolder;
		public float intiCount = 10;

		/// <summary>
		/// One list per cloud type, keyed by the CloudProperties instance; lists only grow, and the
		/// inactive entries are the free ones.
		/// </summary>
		private Dictionary<CloudProperties, List<GameObject>> pool;

		public void Intialise(CloudProperties[] cp)
		{
			pool = new Dictionary<CloudProperties, List<GameObject>>();

			for (int i = 0; i < cp.Length; i++)
			{
				pool.Add(cp[i], new List<GameObject>());
				for (int j = 0; j < intiCount; j++)
				{
					pool[cp[i]].Add(SpawnSingleObject(cp[i].cloudPrefabs));
				}
			}
		}

		public GameObject AcquireObject(CloudProperties cp)
		{
			// Takes the first inactive instance; if every instance is active, a new one is created
			// and kept, so a request is never refused.
			for (int i = 0; i < pool[cp].Count; i++)
			{
				if (!pool[cp][i].activeSelf)
				{
					pool[cp][i].SetActive(true);
					return pool[cp][i];
				}
			}
			var popcorn = SpawnSingleObject(cp.cloudPrefabs);
			pool[cp].Add(popcorn);
			popcorn.SetActive(true);
			return popcorn;
		}

		public void DisposeObject(GameObject go)
		{
			// Only deactivates; the object keeps its canvas parent until AcquireObject hands it
			// out again.
			go.SetActive(false);
		}

		private GameObject SpawnSingleObject(GameObject go)
		{
			GameObject goChild = Instantiate(go);
			goChild.transform.SetParent(transformHolder);
			goChild.SetActive(false);
			return goChild;
		}
	}

	private void Awake()
	{
		screenX = canvas.sizeDelta.x / 2;
		generatedClouds = new List<GeneratedCloud>();
		for (int i = 0; i < cloudProperties.Length; i++)
		{
			// Spawn interval in seconds: a rate of 0.5 gives one cloud every 2 s, and a rate of 0
			// gives an infinite interval, so that type never spawns on the timer.
			cloudProperties[i].spawnTime = 1f / cloudProperties[i].rate;
		}
		objectPool.Intialise(cloudProperties);
	}

	private void Start()
	{
		PreloadCloud();
	}

	private void Update()
	{
		GenerateCloudsFromPool();
		MoveClouds();
	}

	private void GenerateCloudsFromPool()
	{
		for (int i = 0; i < cloudProperties.Length; i++)
		{
			// The check comes before deltaTime is added, so a cloud appears on the first frame
			// after the timer reaches the interval, and the reset drops any overshoot.
			if (cloudProperties[i].timer >= cloudProperties[i].spawnTime)
			{
				SpawnSingleCloud(cloudProperties[i]);
				cloudProperties[i].timer = 0;
			}
			cloudProperties[i].timer += Time.deltaTime;
		}
	}

	private void MoveClouds()
	{
		// Walks backwards so that RemoveAt does not shift entries that are still to be visited.
		for (int i = generatedClouds.Count - 1; i >= 0; i--)
		{
			bool destory = false;
			if (generatedClouds[i].direction >= 0)
			{
				generatedClouds[i].cloud.transform.Translate(Vector3.right * generatedClouds[i].speed * Time.deltaTime);
				// With Offset -50 and screenX 400, a right-moving cloud retires at x 450; one
				// moving left retires at x -450.
				if (generatedClouds[i].cloud.transform.localPosition.x >= screenX + -generatedClouds[i].Offset)
				{
					destory = true;
				}
			}
			if (generatedClouds[i].direction < 0)
			{
				generatedClouds[i].cloud.transform.Translate(Vector3.left * generatedClouds[i].speed * Time.deltaTime);
				if (generatedClouds[i].cloud.transform.localPosition.x <= -screenX - -generatedClouds[i].Offset)
				{
					destory = true;
				}
			}
			if (destory)
			{
				DestoryCloud(generatedClouds[i].cloud);
				generatedClouds.RemoveAt(i);
			}
		}
	}

	private void PreloadCloud()
	{
		for (int i = 0; i < cloudProperties.Length; i++)
		{
			if (cloudProperties[i].preLoadFirst)
			{
				SpawnSingleCloud(cloudProperties[i]);
			}
		}
	}

	public void SpawnSingleCloud(CloudProperties cloudproperties)
	{
		GameObject go = objectPool.AcquireObject(cloudproperties);
		go.transform.SetParent(canvas.transform);
		float scale = UnityEngine.Random.Range(cloudproperties.minScale, cloudproperties.maxScale);
		go.transform.localScale = Vector3.one * scale;
		go.transform.localEulerAngles = Vector3.zero;
		// Example: width 200 at scale 0.5 gives offsetH -50. With screenX 400, direction 1 starts
		// at x -450 and direction -1 starts at x 450, just past the edge it moves away from.
		float offsetH = -go.GetComponent<RectTransform>().sizeDelta.x / 2 * scale;
		go.transform.localPosition = new Vector3((screenX - offsetH) * -cloudproperties.direction, UnityEngine.Random.Range(cloudproperties.minPositionY, cloudproperties.maxPositionY), 0);
		generatedClouds.Add(new GeneratedCloud(go, UnityEngine.Random.Range(cloudproperties.minSpeed, cloudproperties.maxSpeed), cloudproperties.direction, offsetH));
	}

	public void DestoryCloud(GameObject go)
	{
		objectPool.DisposeObject(go);
	}
}
