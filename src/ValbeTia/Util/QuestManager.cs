/*
 * Holds the quest lobby's scene references: tab configurations, buttons, audio clips, the game
 * list from the server and the player balance. It also defines a static table from bonus codes to
 * reward sets. The table is two levels deep: a code prefix selects an inner dictionary, and a set
 * key there selects a BonusSetProfile giving a rarity and the ordered list of reward codes.
 * Nothing in the class reads its serialized fields; it exposes them and the nested types.
 */
namespace ValbeTia.Util
{
    using BestHTTP;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;
    using ValbeTia.Lobby;
    using ValbeTia.Quest.UI;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;
    using BriveMex;

    /// <summary>
    /// RequireComponent makes Unity add an AudioSource to the GameObject when this component is
    /// added.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class QuestManager : MonoBehaviour
    {
        public List<MiniQuestData> listOfQuestData;
        private NewLobbyAudioManager audioManager;
        [SerializeField]
        private GameObject overlayPlayerBalanceContainer;
        [HeaderAttribute("Buttons"), SerializeField]
        private Button questButton;
        [SerializeField]
        private GameObject notificationDot;
        [SerializeField]
        private List<TabConfiguration> listofTabConfigurations;
        public GameObject tabEmpty;
        [ReadOnly]
        public QuestController currentActiveQuestController;
        [SerializeField]
        private ItemPanel itemPanel;
        private SwipeInputDetector lobbyContentSwipeInputDetector;
        [HeaderAttribute("Audio Clip"), SerializeField]
        private AudioClip tabClip;
        [SerializeField]
        private AudioClip coinCountingClip;
        [SerializeField]
        private AudioClip coinCollected;
        [SerializeField]
        private AudioClip coinFlyClip;
        private LobbyManager lobbyManager;
        private LobbyTopPanelManager topPanelManager;
        private AudioSource audioSource;
        [HeaderAttribute("Available Games from Server")]
        public List<Game> questMgrGameList = new List<Game>();
        public double currentPlayerBalance;

        /// <summary>
        /// Stores the array it is given, not a copy, so it shares the static code arrays.
        /// </summary>
        public class BonusSetProfile
        {
            public Rarity m_Rarity;
            public string[] m_SetCode;

            public BonusSetProfile(Rarity rarity, string[] setCode)
            {
                this.m_Rarity = rarity;
                this.m_SetCode = setCode;
            }
        }

        public static class BonusCodeMapping
        {
            /// <summary>
            /// Static initializers run in text order: each code array must stay above the
            /// dictionary that uses it, and each inner dictionary above the master one, or they
            /// would capture null.
            /// </summary>
            private static string[] powSetAP01_RD = new string[] { "AP01-RD-1", "AP01-RD-2", "AP01-RD-3", "AP01-RD-4", "AP01-RD-5", "AP01-RD-6", "AP01-RD-7", "AP01-RD-8" };
            private static string[] powSetAP01_RG = new string[] { "AP01-RG-1", "AP01-RG-2", "AP01-RG-3", "AP01-RG-4" };
            private static string[] powSetAP01_GD = new string[] { "AP01-GD-1", "AP01-GD-2", "AP01-GD-3", "AP01-GD-4", "AP01-GD-5", "AP01-GD-6", "AP01-GD-7", "AP01-GD-8", "AP01-GD-9", "AP01-GD-10" };
            /// <summary>
            /// Three sets with 8, 4 and 10 codes, tagged Common, Rare and Legendary in that order.
            /// </summary>
            private static Dictionary<string, BonusSetProfile> dictBonusAP01 = new Dictionary<string, BonusSetProfile>
            {
                { "AP01-RD", new BonusSetProfile(Rarity.Common, powSetAP01_RD) },
                { "AP01-RG", new BonusSetProfile(Rarity.Rare, powSetAP01_RG) },
                { "AP01-GD", new BonusSetProfile(Rarity.Legendary, powSetAP01_GD) }
            };
            private static string[] codeSetSC01_CC = new string[] { "SC01-CC-1", "SC01-CC-2", "SC01-CC-3", "SC01-CC-4", "SC01-CC-5", "SC01-CC-6" };
            private static string[] codeSetSC01_RC = new string[] { "SC01-RC-1", "SC01-RC-2", "SC01-RC-3", "SC01-RC-4", "SC01-RC-5", "SC01-RC-6" };
            private static string[] codeSetSC01_LC = new string[] { "SC01-LC-1", "SC01-LC-2", "SC01-LC-3", "SC01-LC-4", "SC01-LC-5", "SC01-LC-6" };
            /// <summary>
            /// Three sets of six codes each, one per rarity.
            /// </summary>
            private static Dictionary<string, BonusSetProfile> dictBonusSC01 = new Dictionary<string, BonusSetProfile>
            {
                { "SC01-CC", new BonusSetProfile(Rarity.Common, codeSetSC01_CC) },
                { "SC01-RC", new BonusSetProfile(Rarity.Rare, codeSetSC01_RC) },
                { "SC01-LC", new BonusSetProfile(Rarity.Legendary, codeSetSC01_LC) }
            };
            private static string[] codeSetSC02_FC = new string[] { "SC02-FC-1", "SC02-FC-2", "SC02-FC-3", "SC02-FC-4", "SC02-FC-5", "SC02-FC-6", "SC02-FC-7", "SC02-FC-8", "SC02-FC-9", "SC02-FC-10", "SC02-FC-11", "SC02-FC-12" };
            private static string[] codeSetSC03_CC = new string[] { "SC03-CC-1", "SC03-CC-2", "SC03-CC-3", "SC03-CC-4", "SC03-CC-5", "SC03-CC-6", "SC03-CC-7", "SC03-CC-8", "SC03-CC-9", "SC03-CC-10", "SC03-CC-11", "SC03-CC-12" };
            private static Dictionary<string, BonusSetProfile> dictBonusSC02 = new Dictionary<string, BonusSetProfile>
            {
                { "SC02-FC", new BonusSetProfile(Rarity.Common, codeSetSC02_FC) }
            };
            private static Dictionary<string, BonusSetProfile> dictBonusSC03 = new Dictionary<string, BonusSetProfile>
            {
                { "SC03-CC", new BonusSetProfile(Rarity.Common, codeSetSC03_CC) }
            };
            /// <summary>
            /// Lookup example: the outer key "AP01", then the inner key "AP01-RG", gives a Rare
            /// profile with four codes. An unknown key at either level makes the indexer throw.
            /// </summary>
            public static Dictionary<string, Dictionary<string, BonusSetProfile>> masterBonusCodeDictionary = new Dictionary<string, Dictionary<string, BonusSetProfile>>
            {
                { "SC01", dictBonusSC01 },
                { "AP01", dictBonusAP01 },
                { "SC02", dictBonusSC02 },
                { "SC03", dictBonusSC03 }
            };
        }

        /// <summary>
        /// Serializable so each tab's counter object, controller and bonus code can be set in the
        /// inspector.
        /// </summary>
        [Serializable]
        public class TabConfiguration
        {
            public GameObject counter;
            public QuestController questController;
            public string tabBonusCode;
        }

        /// <summary>
        /// The values have the default ordinals 0, 1 and 2.
        /// </summary>
        public enum Rarity
        {
            Common,
            Rare,
            Legendary
        }
    }
}
