/*
 * Empty MonoBehaviour whose Start and Update hooks have no body, so attaching it changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Connector : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
