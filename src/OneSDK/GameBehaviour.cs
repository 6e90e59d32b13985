/*
 * Declares an empty MonoBehaviour subclass that adds no fields or behaviour.
 */
using UnityEngine;

namespace OneSDK
{
    public class GameBehaviour: MonoBehaviour
    {
        
    }
    
}
