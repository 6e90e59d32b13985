/*
 * Base MonoBehaviour for resolvers that turn one raw server reply string into a parsed object.
 */
using UnityEngine;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public abstract class StarRankBaseResolverPrototype : MonoBehaviour
    {
        public abstract object Resolve(string _response);
    }
}
