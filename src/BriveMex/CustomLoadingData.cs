/*
 * Describes a streamable loading-screen asset by a code and a version; the code is its id, and the
 * version is the only detail put into an asset request.
 */
using UnityEngine;

namespace BriveMex
{
    public class CustomLoadingData : IStreamableAsset
    {
        public string assetVersion;
        public string code;

        public string GetId() => this.code;

        public static CustomLoadingData CopyFromResponse(string id, string version)
        {
            return new CustomLoadingData() { code = id, assetVersion = version };
        }

        public RequestType GetRequestType() => RequestType.loadingAssetPrefab;

        public RequestDetails GetRequestAssetDetails(RequestType _type)
        {
            return new RequestDetails(this.assetVersion, string.Empty);
        }
    }
}
