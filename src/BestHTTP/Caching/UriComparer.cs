using System;
using System.Collections.Generic;

namespace BestHTTP.Caching
{
    /// <summary>
    /// We have to store cache entries per Uri in a Dictionary. By default Dictionary will Call object.Equals method when
    /// 'Automatic' generic equality depicts that a class must override Equals, if there is no equality operator provided.
    /// With this you can avoid boxing and get better performance in the dictionary look-ups.
    /// </summary>
    public sealed class UriComparer : IEqualityComparer<Uri>
    {
        public bool Equals(Uri x, Uri y)
        {
            // Only the request URL parts are compared (scheme, host, port, path and query), so a
            // fragment does not make two uris differ. Escapes are compared in safe-unescaped form,
            // ordinally.
            return Uri.Compare(x, y, UriComponents.HttpRequestUrl, UriFormat.SafeUnescaped, StringComparison.Ordinal) == 0;
        }

        public int GetHashCode(Uri uri)
        {
            return uri.ToString().GetHashCode();
        }
    }
}
