/*
 * Classifies known gift sets by rarity through a two-level static lookup. The outer dictionary is
 * keyed by bonus code, such as "AP01", and the inner one by set prefix, such as "AP01-RD". Each
 * entry pairs a Rarity with that set's item codes. Static field initializers run in textual order,
 * so each code array must stay above the dictionary that wraps it, and the per-code dictionaries
 * must stay above masterBonusCodeDictionary; moved below, they would still be null when
 * referenced. Indexing either level with an absent key throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace BriveMex.Lobby.Gift
{
    /// <summary>
    /// Pairs one rarity tier with the item codes of one set; the dictionaries below build one of
    /// these per set prefix.
    /// </summary>
    public class GiftSetProfileDetails
    {
        /// <summary>
        /// Which set is belong to standard, normal rare or super rare
        /// </summary>
        public Rarity m_Rarity;

        /// <summary>
        /// Set code
        /// </summary>
        public string[] m_SetCode;

        /// <summary>
        /// Stores the caller's array reference as it is, so this entry and the static array it came
        /// from share the same elements.
        /// </summary>
        public GiftSetProfileDetails(Rarity rarity, string[] setCode)
        {
            m_Rarity = rarity;
            m_SetCode = setCode;
        }
    }

    /// <summary>
    /// For profiling purpose
    /// Change make change and make scaling up easier
    /// Moreover we can classify rarity of the gift set
    /// </summary>
    public static class GiftCodeMapping
    {
        /// <summary>
        /// AP01 : Angpao 7's Itiration
        /// </summary>
        #region AP01
        static string[] powSetAP01_RD =
        {
            "AP01-RD-1", "AP01-RD-2", "AP01-RD-3", "AP01-RD-4",
            "AP01-RD-5", "AP01-RD-6", "AP01-RD-7", "AP01-RD-8",
        };
        /// <summary>
        /// Four codes in the middle tier, against eight in the RD tier above and ten in the GD tier
        /// below.
        /// </summary>
        static string[] powSetAP01_RG =
        {
            "AP01-RG-1", "AP01-RG-2", "AP01-RG-3", "AP01-RG-4",
        };
        static string[] powSetAP01_GD =
        {
            "AP01-GD-1", "AP01-GD-2", "AP01-GD-3", "AP01-GD-4",
            "AP01-GD-5", "AP01-GD-6", "AP01-GD-7", "AP01-GD-8",
            "AP01-GD-9", "AP01-GD-10",
        };
        /// <summary>
        /// Maps each set prefix to its profile for AP01: "AP01-RD" is Regular with 8 codes,
        /// "AP01-RG" is Uncommon with 4, and "AP01-GD" is Epic with 10.
        /// </summary>
        static Dictionary<string, GiftSetProfileDetails> dictBonusAP01
            = new Dictionary<string, GiftSetProfileDetails>()
            {
                { "AP01-RD", new GiftSetProfileDetails(Rarity.Regular,
                    powSetAP01_RD) },
                { "AP01-RG", new GiftSetProfileDetails(Rarity.Uncommon,
                    powSetAP01_RG) },
                { "AP01-GD", new GiftSetProfileDetails(Rarity.Epic,
                    powSetAP01_GD) },
            };
        #endregion

        /// <summary>
        /// SC01 : Scratch card
        /// </summary>

        #region SC01
        static string[] codeSetSC01_CC =
        {
            "SC01-CC-1", "SC01-CC-2", "SC01-CC-3",
            "SC01-CC-4", "SC01-CC-5", "SC01-CC-6"
        };

        static string[] codeSetSC01_RC =
        {
            "SC01-RC-1", "SC01-RC-2", "SC01-RC-3",
            "SC01-RC-4", "SC01-RC-5", "SC01-RC-6"
        };

        static string[] codeSetSC01_LC =
        {
            "SC01-LC-1", "SC01-LC-2", "SC01-LC-3",
            "SC01-LC-4", "SC01-LC-5", "SC01-LC-6"
        };

        /// <summary>
        /// SC01 uses the same three tiers, each with 6 codes: "SC01-CC" is Regular, "SC01-RC" is
        /// Uncommon and "SC01-LC" is Epic.
        /// </summary>
        static Dictionary<string, GiftSetProfileDetails> dictBonusSC01
            = new Dictionary<string, GiftSetProfileDetails>
            {
                { "SC01-CC", new GiftSetProfileDetails(Rarity.Regular,
                    codeSetSC01_CC) },
                { "SC01-RC", new GiftSetProfileDetails(Rarity.Uncommon,
                    codeSetSC01_RC) },
                { "SC01-LC", new GiftSetProfileDetails(Rarity.Epic,
                    codeSetSC01_LC) },
            };
        #endregion

        /// <summary>
        /// GP01 : Chicky Fortune
        /// </summary>
        #region GP01
        static string[] codeSetGP01_LC =
        {
            "GP01-LC-1",  "GP01-LC-2",  "GP01-LC-3",  "GP01-LC-4",
            "GP01-LC-5",  "GP01-LC-6",  "GP01-LC-7",  "GP01-LC-8"
        };
        static string[] codeSetGP01_RC =
        {
            "GP01-RC-1", "GP01-RC-2", "GP01-RC-3", "GP01-RC-4",
            "GP01-RC-5", "GP01-RC-6", "GP01-RC-7", "GP01-RC-8"
        };
        static string[] codeSetGP01_CC =
        {
            "GP01-CC-1", "GP01-CC-2", "GP01-CC-3", "GP01-CC-4",
            "GP01-CC-5", "GP01-CC-6", "GP01-CC-7", "GP01-CC-8"
        };
        /// <summary>
        /// The entries are listed in a different order from the array declarations above, which
        /// does not matter because lookups go by key; each GP01 tier holds 8 codes.
        /// </summary>
        static Dictionary<string, GiftSetProfileDetails> dictBonusGP01
            = new Dictionary<string, GiftSetProfileDetails>
            {
                { "GP01-CC", new GiftSetProfileDetails(Rarity.Regular, codeSetGP01_CC) },
                { "GP01-RC", new GiftSetProfileDetails(Rarity.Uncommon, codeSetGP01_RC) },
                { "GP01-LC", new GiftSetProfileDetails(Rarity.Epic, codeSetGP01_LC) },
            };
        #endregion


        /// <summary>
        ///  SC02, SC03 - Free Spin
        /// </summary>
        #region Free spin
        static string[] codeSetSC02_FC =
        {
            "SC02-FC-1", "SC02-FC-2", "SC02-FC-3", "SC02-FC-4",
            "SC02-FC-5", "SC02-FC-6", "SC02-FC-7", "SC02-FC-8",
            "SC02-FC-9", "SC02-FC-10", "SC02-FC-11", "SC02-FC-12",
        };
        #endregion

        /// <summary>
        /// Angpao 7
        /// </summary>
        #region Angpao 7
        static string[] codeSetSC03_CC =
        {
            "SC03-CC-1", "SC03-CC-2", "SC03-CC-3", "SC03-CC-4",
            "SC03-CC-5", "SC03-CC-6", "SC03-CC-7", "SC03-CC-8",
            "SC03-CC-9", "SC03-CC-10", "SC03-CC-11", "SC03-CC-12",
        };
        #endregion

        /// <summary>
        /// SC02 has a single Regular set, so a gift with code "SC02" resolves only when its set is
        /// "SC02-FC".
        /// </summary>
        static Dictionary<string, GiftSetProfileDetails> dictBonusSC02
            = new Dictionary<string, GiftSetProfileDetails>
            {
                { "SC02-FC", new GiftSetProfileDetails(Rarity.Regular, codeSetSC02_FC) },
            };

        /// <summary>
        /// Same single-set shape as SC02: "SC03-CC" is Regular with 12 codes.
        /// </summary>
        static Dictionary<string, GiftSetProfileDetails> dictBonusSC03
            = new Dictionary<string, GiftSetProfileDetails>
            {
                { "SC03-CC", new GiftSetProfileDetails(Rarity.Regular, codeSetSC03_CC) },
            };

        /// <summary>
        /// LobbyGiftController.ResolveQuestData reads this as
        /// masterBonusCodeDictionary[code][set].m_Rarity; for example, code "AP01" with set
        /// "AP01-GD" yields Rarity.Epic. The inner dictionaries are stored by reference, so this
        /// map holds the same instances as the private fields.
        /// </summary>
        public static Dictionary<string, Dictionary<string, GiftSetProfileDetails>>
            masterBonusCodeDictionary
            = new Dictionary<string, Dictionary<string, GiftSetProfileDetails>>()
            {
                {"SC01", dictBonusSC01},
                {"AP01", dictBonusAP01},
                {"SC02", dictBonusSC02},
                {"SC03", dictBonusSC03},
                {"GP01", dictBonusGP01}
            };
    }
}
