/*
 * Declares a parameterless callback type that returns a GameObject each time it is called.
 */
namespace MinoDex.Fish10
{
    using UnityEngine;

    public delegate GameObject GameObjectAcquireFunction();
}
