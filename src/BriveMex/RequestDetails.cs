/*
 * Holds a version and its download URLs. The single-URL constructor wraps the URL in a one-element
 * array, while the array constructor keeps the array it is given.
 */
using UnityEngine;

namespace BriveMex
{
    public struct RequestDetails
    {
        public string version;
        public string[] downloadUrls;

        public RequestDetails(string _version, string _url)
        {
            version = _version;
            downloadUrls = new string[] { _url };
        }
        public RequestDetails(string _version, string[] _urls)
        {
            version = _version;
            downloadUrls = _urls;
        }
    }
}
