/*
 * Lets the player choose a fish type for the lightning lock from a panel of buttons. Awake binds
 * each button to SelectedValue with its configured type, and binds the close button to Hide. Show
 * opens the panel and calls GetFishType at once and then every second. GetFishType tints each
 * button full colour or grey according to the fish currently in the game area. Picking a type
 * passes it to the pool view's UpdateLightningLock, closes the panel and stops the repeating
 * refresh, as Hide does.
 */
using System.Collections.Generic;
using UnityEngine;
using MinoDex.BranoNex;
using UnityEngine.UI;
using System;
using TMPro;

namespace MinoDex.BranoNex
{
    public class Fish_LightningClickView : MonoBehaviour
    {

        [SerializeField]
        private GameObject closeBtn;

        [SerializeField]
        private FishType[] fishBtn;

        /// <summary>
        /// Pairs a button with the type code it sends. Codes 100, 200, 300 and 301 are groups
        /// handled specially in GetFishType; any other code is matched directly against the game
        /// area's fish types.
        /// </summary>
        [System.Serializable]
        public class FishType {
            public int type;
            public Button btn;
        }

        private Fish_GameAreaBehavior gameArea;

        private PoolView pv;

        public Sprite[] swSprite;

        private void Awake()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            pv = FindObjectOfType<PoolView>();
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);

            for (int i = 0; i < fishBtn.Length; i++) {
                // Copied into a local so each lambda captures its own type; capturing i would give
                // every listener the loop's final value.
                int f_type = fishBtn[i].type;
                fishBtn[i].btn.onClick.AddListener(() => SelectedValue(f_type));
            }
        }

        public void Show() {
            gameObject.SetActive(true);
            GetFishType();
            // Refreshes the grey-out once a second while open; Hide or selecting a type cancels
            // it.
            InvokeRepeating("GetFishType", 1.0f, 1.0f);
        }

        private void SelectedValue(int value) {
            pv.UpdateLightningLock(value);
            gameObject.SetActive(false);
            CancelInvoke("GetFishType");
        }

        public void Hide() {
            gameObject.SetActive(false);
            CancelInvoke("GetFishType");
        }

        // Update is called once per frame
        private void Update()
        {
            
        }

        public void GetFishType() {
            Dictionary<int, int> fish_type = gameArea.GetFishType;
            bool allFish = false;
            bool fourFish = false;
            bool swFish = false;
            int sw_type = 0;
            // The flags are set only from the fish behaviors, and only while fish_type has keys;
            // an empty dictionary leaves every group button grey.
            foreach(int ftype in fish_type.Keys) {
                foreach(FishBehavior fish in gameArea.GetFishBehavior.Values) {
                    // Types 201 to 299 light the 200 button; when several are present, the last
                    // one visited sets sw_type.
                    if (fish.FishType > 200 && fish.FishType < 300) {
                        swFish = true;
                        sw_type = fish.FishType;
                    }
                    if (fish.fish.specialType == 7) {
                        allFish = true;
                    }
                    if (fish.fish.specialType == 8) {
                        fourFish = true;
                    }
                    if (allFish && swFish && fourFish) break;
                }
            }
            foreach(FishType fishT in fishBtn) {
                if (fishT.type == 100) {
                    // The 100 button is lit when any of the values 101 to 105 appears in the game
                    // area.
                    if (fish_type.ContainsValue(101) || 
                        fish_type.ContainsValue(102) ||
                        fish_type.ContainsValue(103) ||
                        fish_type.ContainsValue(104) ||
                        fish_type.ContainsValue(105)) {
                        // Only the image tint changes: white means available, dark grey (72,72,72)
                        // means unavailable; the button's interactable state is not touched.
                        fishT.btn.GetComponent<Image>().color = new Color32(255,255,255,255);
                    }
                    else {
                        fishT.btn.GetComponent<Image>().color = new Color32(72,72,72,255);
                    }
                }
                else if (fishT.type == 300) {
                    if (allFish) {
                        fishT.btn.GetComponent<Image>().color = new Color32(255,255,255,255);                
                    }
                    else {
                        fishT.btn.GetComponent<Image>().color = new Color32(72,72,72,255);
                    }
                }
                else if (fishT.type == 301) {
                    if (fourFish) {
                        fishT.btn.GetComponent<Image>().color = new Color32(255,255,255,255);                
                    }
                    else {
                        fishT.btn.GetComponent<Image>().color = new Color32(72,72,72,255);
                    }
                }
                else if (fishT.type == 200) {
                    if(swFish) {
                        fishT.btn.GetComponent<Image>().color = new Color32(255,255,255,255);
                        // The sprite index is offset from 201, so sw_type 203 shows swSprite[2].
                        fishT.btn.GetComponent<Image>().sprite = swSprite[sw_type - 201];

                        // The entry at index 18 gets its listener replaced, so a click sends the
                        // actual sw_type, for example 203, instead of its configured code.
                        // Removing the old listener first stops the once-a-second refresh from
                        // stacking listeners.
                        fishBtn[18].btn.onClick.RemoveAllListeners();
                        fishBtn[18].btn.onClick.AddListener(() => SelectedValue(sw_type));
                    }
                    else {
                        fishT.btn.GetComponent<Image>().color = new Color32(72,72,72,255);
                    }
                }
                else {
                    // Other buttons are lit when their exact type appears among the dictionary's
                    // values.
                    if (fish_type.ContainsValue(fishT.type)) {
                        fishT.btn.GetComponent<Image>().color = new Color32(255,255,255,255);                
                    }
                    else {
                        fishT.btn.GetComponent<Image>().color = new Color32(72,72,72,255);
                    }
                }
            }
        }
    }
}
