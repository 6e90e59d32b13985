using UnityEngine;

/// <summary>
/// Empty placeholder behaviours.
/// </summary>
public class TestRayCast : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}

public class OffsetChilds : MonoBehaviour
{

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
