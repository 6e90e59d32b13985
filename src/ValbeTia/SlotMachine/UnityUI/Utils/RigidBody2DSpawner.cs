/*
 * Sprays pooled Rigidbody2D copies of a prefab into a rectangle centred on this transform, then
 * recycles them once they fall below a Y threshold. Awake fills the pool with inactive copies.
 * Execute and Stop switch spawning on and off, and Update spawns one object per interval. Update
 * also keeps retiring fallen objects even after Stop. GetObject reuses any inactive copy or grows
 * the pool, and the pool never shrinks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RigidBody2DSpawner : MonoBehaviour
    {
        #region inspector

        [SerializeField]
        private Rigidbody2D objectReference;
        /// <summary>
        /// Full width and height of the spawn rectangle. Awake halves it so positions fall in plus
        /// or minus half of each side.
        /// </summary>
        [SerializeField]
        private Vector2 spawnAreaVector;
        [SerializeField]
        private int poolSize = 10;
        /// <summary>
        /// x and y give the force range. z gives the torque range.
        /// </summary>
        [SerializeField]
        private Vector3 minInitialForce;
        [SerializeField]
        private Vector3 maxInitialForce;
        [SerializeField]
        private float spawnInterval;
        /// <summary>
        /// Compared with each object's local Y. At or below this value the object is deactivated.
        /// </summary>
        [SerializeField]
        private float killZoneYCoordinate;
        #endregion

        private List<Rigidbody2D> objectPool;
        private float spawnAreaHalfx;
        private float spawnAreaHalfy;
        private bool spawning;
        private float spawnCounter;

        /// <summary>
        /// Objects currently active and being watched for the kill zone.
        /// </summary>
        private List<Rigidbody2D> spawnedObject;

        private void Awake()
        {
            spawnAreaHalfx = spawnAreaVector.x / 2f;
            spawnAreaHalfy = spawnAreaVector.y / 2f;

            objectPool = new List<Rigidbody2D>();
            spawnedObject = new List<Rigidbody2D>();

            for (int lp = 0; lp < poolSize; lp++)
            {
                objectPool.Add(InstantiateObject());
            }
        }

        private void Update()
        {
            if (spawning)
            {
                //generate object
                if (spawnCounter >= spawnInterval)
                {
                    SpawnObject();
                    spawnCounter = 0f;
                }

                spawnCounter += Time.deltaTime;
            }

            //unspawn object
            for (int lp = spawnedObject.Count - 1; lp >= 0; lp--)
            {
                if (spawnedObject[lp].transform.localPosition.y <= killZoneYCoordinate)
                {
                    UnSpawnObject(spawnedObject[lp]);
                    spawnedObject.RemoveAt(lp);
                }
            }
        }

        public void Execute()
        {
            spawning = true;
            spawnCounter = 0f;
        }

        public void Stop()
        {
            spawning = false;
        }

        //spawn one object
        private void SpawnObject()
        {
            var newObject = GetObject();

            newObject.transform.localPosition = new Vector2(Random.Range(-spawnAreaHalfx, spawnAreaHalfx), Random.Range(-spawnAreaHalfy, spawnAreaHalfy));
            // Clears velocity left over from the object's last use before the new impulse is
            // added.
            newObject.velocity = Vector2.zero;
            newObject.AddForce(new Vector2(Random.Range(minInitialForce.x, maxInitialForce.x), Random.Range(minInitialForce.y, maxInitialForce.y)));
            newObject.AddTorque(Random.Range(minInitialForce.z, maxInitialForce.z));
            spawnedObject.Add(newObject);
        }

        private Rigidbody2D GetObject()
        {
            // Active means in use. The first inactive copy is handed out.
            for (int lp = 0; lp < objectPool.Count; lp++)
            {
                if (!objectPool[lp].gameObject.activeSelf)
                {
                    objectPool[lp].gameObject.SetActive(true);
                    return (objectPool[lp]);
                }
            }

            //no object available, creating one
            var newObject = InstantiateObject();
            newObject.gameObject.SetActive(true);
            objectPool.Add(newObject);
            return (newObject);
        }

        private void UnSpawnObject(Rigidbody2D targetObject)
        {
            targetObject.gameObject.SetActive(false);
        }

        private Rigidbody2D InstantiateObject()
        {
            // Copies are parented here, so spawn positions and the kill zone are in this object's
            // local space.
            var newObj = GameObject.Instantiate(objectReference.gameObject).GetComponent<Rigidbody2D>();
            newObj.transform.SetParent(transform);
            newObj.transform.localScale = Vector3.one;
            newObj.gameObject.SetActive(false);
            return (newObj);
        }
    }
}
