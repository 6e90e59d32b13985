using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour 
{
    void Start() 
    {
        // A same-named object found elsewhere already persists, so this copy removes itself.
        GameObject objs =GameObject.Find(gameObject.name);
 
        if( objs != null && objs != gameObject)
        {
            Destroy (gameObject);
        }
        else
        {
            DontDestroyOnLoad( gameObject );
        }
    }
}
