/*
 * A data asset describing one seasonal lobby theme, created from the asset menu.
 * SeasonDecorationMaster picks an asset by matching decorationId against the server's theme id,
 * then copies the sprites, colour, particle prefab, clips and extra sprites onto its scene
 * placeholders.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SeasonData_", menuName = "ValbeTia/SeasonDecoration", order = 1)]
public class SeasonDecorationSO : ScriptableObject
{
    [Header("Decoration")]
    [Tooltip("this is used for matching the decoration with the configuration")]
    public string decorationId;
    public string decorationDescription;
    
    [Header("Objects")]
    public Sprite leftTopSprite;
    public Sprite leftBottomSprite;
    public Sprite rightTopSprite;
    public Sprite rightBottomSprite;
    
    [Header("Wallpapers")]
    public Sprite wallpaperSprite;
    /// <summary>
    /// Used only when wallpaperSprite is set.
    /// </summary>
    public Color wallpaperColor;
    
    [Header("ParticleSystem At Top")]
    public ParticleSystem particleSystem;

    [Header("BGM Selections")] 
    public AudioClip[] clips;

    [Header("Additional Replacement")]
    [Tooltip("do cross check with what's in the seasondecoration master")]
    public Sprite[] additionalImages;
}
