/*
 * On Awake, reads the theme id from a DataManager in the scene and picks the SeasonDecorationSO
 * with that decorationId from the inspector list. It then applies that asset to the scene: the
 * wallpaper and its colour, the four corner sprites, a particle prefab under the top placeholder,
 * extra image sprites, and the background music handed to the lobby audio manager. If no asset
 * matches the id, the scene is left unchanged. Clear nulls the sprites and destroys the first
 * particle child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

public class SeasonDecorationMaster : MonoBehaviour
{
    [Header("Decoration Id (From Server)")]
    [SerializeField] private string currentAppliedId;

    [Header("Place the number of assets to be included for this build")]
    [SerializeField] private List<SeasonDecorationSO> seasonDecorationAssetList;
    
    [Header("PlaceHolder Setup (Don't change this")]
    [SerializeField] private Image backgroundImage;
    /// <summary>
    /// Fixed order: 0 left-top, 1 left-bottom, 2 right-top, 3 right-bottom. The array needs four
    /// entries.
    /// </summary>
    [SerializeField] private SpriteRenderer[] allFourCorners;
    [SerializeField] private GameObject particleTopPlaceholder;
    
    [Header("Additional Replacement Fields for IMAGE type")]
    [SerializeField] private Image[] additionalImages;
    
    void Awake()
    {
        Setup();
    }

    void Setup()
    {
        //decide which assets to show from server's data
        currentAppliedId = ReadSeasonDecorationIdFromServer();
        SeasonDecorationSO target = FindTargetSeasonDecoration(currentAppliedId);
        if (target == null)
        {
            Debug.Log("We don't have any valid decorator built with this client. Stopping. returning.");
            return;
        }
        //render new setup to placeholders
        if (target.wallpaperSprite)
        {
            backgroundImage.sprite = target.wallpaperSprite;
            backgroundImage.color = target.wallpaperColor;
        }
        
        allFourCorners[0].sprite = target.leftTopSprite;
        allFourCorners[1].sprite = target.leftBottomSprite;
        allFourCorners[2].sprite = target.rightTopSprite;
        allFourCorners[3].sprite = target.rightBottomSprite;
        if (target.particleSystem != null)
        {
            // Passing false keeps the prefab's local position under the placeholder.
            Instantiate(target.particleSystem, particleTopPlaceholder.transform, false);
        }
        
        ReplaceAdditionalImageSprites(target);
        
        // Needs a NewLobbyAudioManager in the scene to hand the asset's clips to.
        FindObjectOfType<NewLobbyAudioManager>().SetupAndPlayBGM(target.clips);
    }

    void ReplaceAdditionalImageSprites(SeasonDecorationSO seasonDecoSo)
    {
        // Only the shorter of the two lists is used. An asset with 5 sprites and 3 placeholders
        // fills the first 3, and the rest are ignored.
        int maxLength = Mathf.Min(seasonDecoSo.additionalImages.Length, additionalImages.Length);
        for (int i = 0; i < maxLength; i++)
        {
            additionalImages[i].sprite = seasonDecoSo.additionalImages[i];
        }
    }
    
    void Clear()
    {
        backgroundImage.sprite = null;
        allFourCorners[0].sprite = null;
        allFourCorners[1].sprite = null;
        allFourCorners[2].sprite = null;
        allFourCorners[3].sprite = null;
        // Only the first child is destroyed; Setup instantiates at most one per run.
        if (particleTopPlaceholder.transform.childCount > 0)
        {
            Destroy(particleTopPlaceholder.transform.GetChild(0).gameObject);
        }
    }

    SeasonDecorationSO FindTargetSeasonDecoration(string id)
    {
        // First asset whose id matches exactly, or null when none does.
        return seasonDecorationAssetList.Find(x => x.decorationId == id);
    }

    string ReadSeasonDecorationIdFromServer()
    {
        // "0" is used when no DataManager exists; it matches only if some asset has that id.
        string strThemeId = "0";
        DataManager dataManager = FindObjectOfType<DataManager>();
        if (dataManager != null)
        {
            strThemeId = dataManager.themeId;
        }
        return strThemeId;
    }
}
