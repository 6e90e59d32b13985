/*
 * MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class TestingScreenRotation : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
