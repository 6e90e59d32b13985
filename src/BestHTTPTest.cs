using UnityEngine;
using BestHTTP;

public class BestHTTPTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        DoWork();

    }

    // Update is called once per frame
    void Update()
    {

    }

    void DoWork()
    {


    }

}
