/*
 * Holds two values set once in the constructor, an age span and a maximum cache size, which
 * outside code can read but not change.
 */
using System;

namespace BestHTTP.Caching
{
    /// <summary>
    /// Parameters of the HTTP Cache Maintanance operation.
    /// </summary>
    public sealed class HTTPCacheMaintananceParams
    {
        public TimeSpan DeleteOlder { get; private set; }
        public ulong MaxCacheSize { get; private set; }

        public HTTPCacheMaintananceParams(TimeSpan deleteOlder, ulong maxCacheSize)
        {
            this.DeleteOlder = deleteOlder;
            this.MaxCacheSize = maxCacheSize;
        }
    }
}
