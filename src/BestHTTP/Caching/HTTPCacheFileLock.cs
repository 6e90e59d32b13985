using System;
using System.Collections.Generic;

namespace BestHTTP.Caching
{
    /// <summary>
    /// Per cached entity lock objects.
    /// </summary>
    internal sealed class HTTPCacheFileLock
    {
        /// <summary>
        /// Under this lock only the FileLocks dictionary is safe to manipulate.
        /// </summary>
        private static object SyncRoot = new object();

        /// <summary>
        /// Uri -> lock object map.
        /// </summary>
        private static Dictionary<Uri, object> FileLocks = new Dictionary<Uri, object>();

        /// <summary>
        /// Returns an object that is unique for the passed uri. This way we can lock the file operations only per Uri.
        /// </summary>
        internal static object Acquire(Uri uri)
        {
            // The same uri always gets back the same object while its entry exists, so callers
            // that lock on it serialize file work per uri. The dictionary uses the default Uri
            // equality.
            lock(SyncRoot)
            {
                object lockObj = null;
                if (!FileLocks.TryGetValue(uri, out lockObj))
                    FileLocks.Add(uri, lockObj = new object());

                return lockObj;
            }
        }

        /// <summary>
        /// Remove the lock of the given uri.
        /// </summary>
        internal static void Remove(Uri uri)
        {
            // After removal, the next Acquire for that uri creates a new object, not the one
            // earlier callers hold.
            lock(SyncRoot)
                if (FileLocks.ContainsKey(uri))
                    FileLocks.Remove(uri);
        }

        /// <summary>
        /// Remove all locks.
        /// </summary>
        internal static void Clear()
        {
            lock(SyncRoot)
                FileLocks.Clear();
        }
    }
}
