/*
 * Holds one special event read from a JSON response and exposes it as a streamable asset.
 * CreateSpecialEventData turns the "SpecialEvent" array into a list of these objects. The
 * interface methods then report the event's id, a fixed prefab request type, and request details
 * pairing the version hash text with the asset URL.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace BriveMex
{
    [System.Serializable]
    public class SpecialEventData : IStreamableAsset
    {
        public string id;

        public AssetType assetType;
        public string assetUrl;
        public string assetPath;

        public BriveMex.ExecuteType executeType;
        public string executeParam;

        public Hash128 versionHash;
        public int startDate;
        
        public SpecialEventData(){}
        
        /// <summary>
        /// Returns an empty list when the response has no "SpecialEvent" entry; otherwise each
        /// array element yields one object, in array order.
        /// </summary>
        public static List<SpecialEventData> CreateSpecialEventData(string node)
        {
            var data = new List<SpecialEventData>();
            
            JSONNode response = JSON.Parse(node);
            if (response["SpecialEvent"] != null)
            {
                int count = response["SpecialEvent"].Count;
                for (int i = 0; i < count; i++)
                {
                    var specialEventData = new SpecialEventData();

                    //required data
                    specialEventData.id = (string)response["SpecialEvent"][i]["Id"];
                    // Enum fields arrive as JSON integers and are cast directly, so a number with
                    // no named member still becomes that enum value.
                    specialEventData.assetType = (AssetType)(int)response["SpecialEvent"][i]["AssetType"];
                    specialEventData.assetUrl = (string)response["SpecialEvent"][i]["AssetUrl"];
                    specialEventData.assetPath = (string)response["SpecialEvent"][i]["AssetPath"];
                    specialEventData.executeType = (ExecuteType)(int)response["SpecialEvent"][i]["ExecuteType"];
                    specialEventData.executeParam = (string)response["SpecialEvent"][i]["ExecuteParam"];
                    // VersionHash is read as text and parsed into a Hash128; its string form later
                    // serves as the version in GetRequestAssetDetails.
                    specialEventData.versionHash = Hash128.Parse((string)response["SpecialEvent"][i]["VersionHash"]);
                    // StartDate is taken as Unix seconds: SpecialEventNode compares it with the
                    // current UTC seconds since 1970.
                    specialEventData.startDate = response["SpecialEvent"][i]["StartDate"].AsInt;

                    data.Add(specialEventData);
                }
            }
            return data;
        }

        public string GetId()
        {
            return id;
        }
        public RequestType GetRequestType()
        {
            return RequestType.specialEventPrefab;
        }
        /// <summary>
        /// The _type argument is not used; every request pairs the version hash string with
        /// assetUrl.
        /// </summary>
        public RequestDetails GetRequestAssetDetails(RequestType _type)
        {
            return new RequestDetails(versionHash.ToString(), this.assetUrl);
        }
    }
}
