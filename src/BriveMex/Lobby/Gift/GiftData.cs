using BriveMex.Network;

namespace BriveMex.Lobby.Gift
{
    /// <summary>
    /// Quest data for different
    ///  type of quest  
    /// </summary>
    public class GiftData : IStreamableAsset
    {
        /// <summary>
        /// Filled from the server response. assetVersion and giftRarity are set later by the
        /// controller.
        /// </summary>
        public int bonusType;
        /// <summary>
        /// fetch from <see cref="ValbeTiaGameManager.GiftVersions"/>
        /// </summary>
        public string assetVersion;
        public string code;
        public string set;
        public string tranId;
        public string name;

        public string expiryDT;
        public int expireInMinutes;
        public int messageId;

        public Rarity giftRarity;

        public long currTS;
        public long expTS;

        public static GiftData CopyFromResponse(ResponseBonus _inData)
        {
            return new GiftData
            {
                bonusType = _inData.bonusType,
                code = _inData.code,
                tranId = _inData.tranId,
                name = _inData.name,
                expiryDT = _inData.expiryDT,
                expireInMinutes = _inData.expireInMinutes,
                messageId = _inData.messageId,
                set = _inData.set,
                currTS = _inData.currTS,
                expTS = _inData.expTS,
            };
        }

        /// <summary>
        /// The streaming id is the bonus code, so every gift with the same code shares one prefab
        /// request.
        /// </summary>
        public string GetId()
        {
            return code;
        }

        public RequestType GetRequestType()
        {
            return RequestType.giftGamePrefab;
        }

        public RequestDetails GetRequestAssetDetails(RequestType _type)
        {
            // The version comes from assetVersion, which is null until ResolveQuestData sets it.
            return new RequestDetails(assetVersion, string.Empty);
        }

        /// <summary>
        /// Compare equality field are only within bonus code
        /// hence different bonus code can be group 
        /// together
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality compares only code, so two gifts with different tranIds count as equal. The
            // cast throws InvalidCastException for non-GiftData objects and NullReferenceException
            // for null.
            string code_compare = ((GiftData)obj).code;
            bool isEqual = (this.code == code_compare);
            return isEqual;
        }

        /// <summary>
        /// Hash on bonus code, matching Equals
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash is code-based, like Equals, so equal gifts hash alike in hashed collections.
            return code == null ? 0 : code.GetHashCode();
        }
    }
}
