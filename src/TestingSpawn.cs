/*
 * Spawns number copies of prefab under parent whenever the A key is pressed or Spawn is called,
 * and keeps a running total.
 */
using UnityEngine;
using TMPro;

public class TestingSpawn : MonoBehaviour
{
    public GameObject prefab;
    public int number;
    public Transform parent;
    public int total;

    void Start()
    {
        
    }

    void Update()
    {
        
        if(Input.GetKeyDown(KeyCode.A))
        {
            Spawn();
        }
    }

    public void Spawn()
    {
        total += number;
        for(int i = 0; i < number; i++)
        {
            GameObject g = Instantiate(prefab, parent);
            // Each copy is moved to the world origin rather than left at the parent's position.
            g.transform.position = Vector3.zero;
        }
    }
}
