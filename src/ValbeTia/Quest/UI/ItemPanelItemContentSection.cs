/*
 * Builds and updates the panel's rows inside a snapping scroll view and keeps them in a list
 * indexed the same way as ItemPanel's data. PopulateContent destroys old rows and creates one from
 * a prefab per description, wiring each claim button to the row's starting position. Later calls
 * reach a row by that index and look up its parts by the names ItemIcon, TitleText,
 * DescriptionText, RemainingTimeText and ClaimButton. RemoveItem and ClearGeneratedContents keep
 * the list matching the rows in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;

namespace ValbeTia.Quest.UI
{
    public class ItemPanelItemContentSection : MonoBehaviour
    {
        [SerializeField] private SnappableScrollRect scrollRect;
        [SerializeField] private ContentSectionItem contentPrefab;
        [SerializeField] private GridLayoutGroup contentHolder;

        private List<ContentSectionItem> generatedContent;
        private Action<int> onItemClaimButtonClicked;

        /// <summary>
        /// Creates the list on first use, so calls made before any PopulateContent see an empty
        /// list instead of null.
        /// </summary>
        private List<ContentSectionItem> GeneratedContent
        {
            get
            {
                if (generatedContent == null)
                {
                    generatedContent = new List<ContentSectionItem>();
                }

                return generatedContent;
            }
        }

        /// <summary>
        /// onSnapTargetAssigned goes to the scroll rect, which reports the chosen page index; the
        /// claim callback is kept here and called by each row's button.
        /// </summary>
        public void SetupCallBacks(Action<int> onSnapTargetAssigned, Action<int> onItemClaimButtonClicked)
        {
            scrollRect.SetupCallBacks(onSnapTargetAssigned);
            this.onItemClaimButtonClicked = onItemClaimButtonClicked;
        }

        /// <summary>
        /// Old rows are cleared first, then rows are made in list order, so row i matches entry i
        /// before snapping to startingIndex.
        /// </summary>
        public void PopulateContent(List<ItemPanel.ContentItemGenerateProperties> parameters, int startingIndex)
        {
            ClearGeneratedContents();

            for (int i = 0; i < parameters.Count; i++)
            {
                GeneratedContent.Add(GenerateContent(parameters[i], i));
            }

            ManualSnap(startingIndex);
        }

        public void ManualSnap(int targetedPosIndex)
        { 
            scrollRect.SnapContentHolderByPosIndex(targetedPosIndex);
        }

        /// <summary>
        /// Turns on the Shake component of the icon and adds a Canvas with its own sorting at order
        /// 5, so the shaking icon draws above nearby UI. Pair each call with StopShakeContent on
        /// the same index, which removes that Canvas.
        /// </summary>
        public void ShakeContent(int targetedIndex)
        {   
            MaskableGraphic targetedComponent = GeneratedContent[targetedIndex].GetPropertiesComponent("ItemIcon");
            Shake shake = targetedComponent.GetComponent<Shake>();
            shake.enabled = true;
            shake.StartShake();

            targetedComponent.gameObject.AddComponent<Canvas>().overrideSorting = true;
            targetedComponent.GetComponent<Canvas>().sortingOrder = 5;
        }
        
        /// <summary>
        /// Disables and resets the shake, then destroys the Canvas added by ShakeContent.
        /// </summary>
        public void StopShakeContent(int targetedIndex)
        {
            MaskableGraphic targetedComponent = GeneratedContent[targetedIndex].GetPropertiesComponent("ItemIcon");
            Shake shake = targetedComponent.GetComponent<Shake>();
            shake.enabled = false;
            shake.Reset();
            Destroy(targetedComponent.GetComponent<Canvas>());
        }

        /// <summary>
        /// Applies texts and fonts row by row; the text list needs at least as many entries as
        /// there are rows.
        /// </summary>
        public void SetContentsFontsProperties(ItemPanel.ItemTextHandler.FontChangeProperties fontChangeProperties)
        {
            for (int i = 0; i < GeneratedContent.Count; i++)
            {
                Text titleText = GeneratedContent[i].GetPropertiesComponent("TitleText").GetComponent<Text>();
                Text descriptionText = GeneratedContent[i].GetPropertiesComponent("DescriptionText").GetComponent<Text>();
                
                titleText.text = fontChangeProperties.contentItemTextPropertieses[i].titleTextString;
                descriptionText.text = fontChangeProperties.contentItemTextPropertieses[i].descriptionTextString;
                
                titleText.font = fontChangeProperties.fontProperties.fontFile;
                titleText.fontSize = fontChangeProperties.fontProperties.titleFontSize;
                
                descriptionText.font = fontChangeProperties.fontProperties.fontFile;
                descriptionText.fontSize = fontChangeProperties.fontProperties.descriptionFontSize;
            }
        }

        public void SetRemainingTime(int targetedIndex, string remainingTimeText)
        {
            GeneratedContent[targetedIndex].GetPropertiesComponent("RemainingTimeText").GetComponent<Text>().text = remainingTimeText;
        }

        /// <summary>
        /// Destroys the row at once and not at frame end, so the scene and the list agree within
        /// the same frame that ItemDataHandler dropped the entry.
        /// </summary>
        public void RemoveItem(int targetedIndex)
        {
            GameObject targetedItem = GeneratedContent[targetedIndex].gameObject;
            GeneratedContent.RemoveAt(targetedIndex);
            DestroyImmediate(targetedItem);
        }

        public float GetItemStartShakeTime(int targetedIndex)
        {
            return GeneratedContent[targetedIndex].GetPropertiesComponent("ItemIcon").GetComponent<Shake>().StartShakeTime;
        }
        
        /// <summary>
        /// Instantiates the prefab under the grid and resets scale and position, since the grid
        /// layout sets placement. The claim listener captures the row's index at creation, and
        /// later removals do not change it.
        /// </summary>
        private ContentSectionItem GenerateContent(ItemPanel.ContentItemGenerateProperties parameter, int positionIndex)
        {
            ContentSectionItem generatedContent = Instantiate(contentPrefab.gameObject).GetComponent<ContentSectionItem>();
            generatedContent.transform.SetParent(contentHolder.transform);
            generatedContent.transform.localScale = Vector3.one;
            generatedContent.transform.localPosition = Vector3.zero;

            Dictionary<string, object> propertiesParameters = new Dictionary<string, object>();
            propertiesParameters.Add("ItemIcon", parameter.itemIconSprite);
            propertiesParameters.Add("TitleText", parameter.titleString);
            propertiesParameters.Add("DescriptionText", parameter.descriptionString);
            propertiesParameters.Add("RemainingTimeText", parameter.remainingTimeString);
            generatedContent.SetupProperties(propertiesParameters);

            Button claimButton = generatedContent.GetPropertiesComponent("ClaimButton").GetComponent<Button>();
            
            claimButton.onClick.AddListener(delegate
            {
                ContentItemClaimButtonClicked(positionIndex);
            });
            generatedContent.GetPropertiesComponent("TitleText").GetComponent<Text>().font =
                parameter.fontProperties.fontFile;
            generatedContent.GetPropertiesComponent("TitleText").GetComponent<Text>().fontSize =
                parameter.fontProperties.titleFontSize;
            generatedContent.GetPropertiesComponent("DescriptionText").GetComponent<Text>().font =
                parameter.fontProperties.fontFile;
            generatedContent.GetPropertiesComponent("DescriptionText").GetComponent<Text>().fontSize =
                parameter.fontProperties.descriptionFontSize;
            
            return generatedContent;
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so old rows stay in the scene until then
        /// while the fresh list already holds none.
        /// </summary>
        private void ClearGeneratedContents()
        {
            for (int i = 0; i < GeneratedContent.Count; i++)
            {
                Destroy(GeneratedContent[i].gameObject);
            }

            generatedContent = new List<ContentSectionItem>();
        }

        private void ContentItemClaimButtonClicked(int clickedIndex)
        {
            if (onItemClaimButtonClicked != null) onItemClaimButtonClicked(clickedIndex);
        }
    }
}
