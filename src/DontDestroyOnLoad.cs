/*
 * On Start, destroys this object if another scene has an object with the same name; otherwise
 * keeps it across scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour 
{
    void Start() 
    {
        GameObject objs = null;
        foreach (GameObject o in FindObjectsOfType<GameObject>())
            if (o.name == gameObject.name && o.scene != gameObject.scene) objs = o;
 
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
