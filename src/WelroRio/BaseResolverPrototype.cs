/*
 * Abstract MonoBehaviour base whose resolvers parse a response string into an object.
 */
using UnityEngine;
using BriveMex;
using SimpleJSON;

namespace WelroRio
{
    public abstract class BaseResolverPrototype : MonoBehaviour
    {
        public abstract object Resolve(string _response);
    }
}
