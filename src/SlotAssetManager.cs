/*
 * Pairs play-panel asset identifiers with the kind of asset each one is, and holds nested data
 * types that give per-state sprites. On Awake it builds an AssetSpecifierHandler from three fixed
 * entries: the bet increase and bet decrease buttons as Button, and the total bet text as Image.
 * The handler only stores the array it is given.
 */
using UnityEngine;

public class SlotAssetManager : MonoBehaviour
{
    [SerializeField]
    private AssetSetupPropertiesHandler setupPropertiesHandler;

    private AssetSpecifierHandler specifierHandler;

    private void Awake()
    {
        // This is rebuilt on every Awake. The handler keeps the array by reference, so any later
        // change to the array shows through it.
        specifierHandler = new AssetSpecifierHandler(new []
        {
            new AssetSpecifierHandler.Properties(AssetIdentifier.PlayPanel_Button_Bet_Increase, AssetSpecifierHandler.AssetType.Button),
            new AssetSpecifierHandler.Properties(AssetIdentifier.PlayPanel_Button_Bet_Decrease, AssetSpecifierHandler.AssetType.Button),
            new AssetSpecifierHandler.Properties(AssetIdentifier.PlayPanel_Text_TotalBet, AssetSpecifierHandler.AssetType.Image),
        });
    }

    #region Custom Classes
    public class AssetSpecifierHandler
    {
        /// <summary>
        /// Each entry pairs one AssetIdentifier with one AssetType. Nothing stops two entries from
        /// using the same identifier.
        /// </summary>
        private Properties[] propertieses;

        public AssetSpecifierHandler(Properties[] propertieses)
        {
            this.propertieses = propertieses;
        }

        public class Properties
        {
            public AssetIdentifier identifier;
            public AssetType assetType;

            public Properties(AssetIdentifier identifier, AssetType assetType)
            {
                this.identifier = identifier;
                this.assetType = assetType;
            }
        }

        public enum AssetType
        {
            Image,
            Button,
        }
    }

    public class AssetSetupPropertiesHandler
    {
        public class SetupProperties
        {
            public AssetIdentifier identifier;
            /// <summary>
            /// Each entry pairs one AssetVariant (Normal, Over or Down) with the sprite for that
            /// state, so one identifier can carry several sprites.
            /// </summary>
            public Properties[] properties;

            public class Properties
            {
                public AssetVariant variantIdentifier;
                public Sprite sprite;
            }
        }
    }
    #endregion

    #region Enumerations
    public enum AssetIdentifier
    {
        PlayPanel_Button_Bet_Increase,
        PlayPanel_Button_Bet_Decrease,
        PlayPanel_Text_TotalBet,
    }

    public enum AssetVariant
    {
        Normal,
        Over,
        Down,
    }
    #endregion

}
