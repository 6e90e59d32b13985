/*
 * Offers a panel of target-type buttons for the lightning lock. Awake binds each button to its
 * type. Show opens the panel and refreshes it right away and then every second. GetFishType reads
 * the game area's registry and tints each button bright when a matching target is present and dark
 * grey otherwise. Choosing a type sends it to the pool view, and closing stops the polling.
 */
using MinoDex.Fish;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class Fish_LightningClickView : MonoBehaviour
{
    [SerializeField]
    private GameObject closeBtn;
    /// <summary>
    /// Buttons paired with type codes; GetFishType rebinds the button at index 18 by position.
    /// </summary>
    [SerializeField]
    private FishType[] fishBtn;

    private Fish_GameAreaBehavior gameArea;
    private PoolView pv;

        /// <summary>
        /// Indexed by type minus 201.
        /// </summary>
        public Sprite[] swSprite;

        [System.Serializable]
    public class FishType {
        public int type;
        public Button btn;
    }

        private void Awake()
    {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
        pv = FindObjectOfType<PoolView>();
        closeBtn.GetComponent<Button>().onClick.AddListener(Hide);

        for (int i = 0; i < fishBtn.Length; i++)
        {
                // A fresh copy on each pass, so every listener captures its own button's type
                // rather than the shared loop variable.
                int value = fishBtn[i].type;
            fishBtn[i].btn.onClick.AddListener(() => SelectedValue(value));
            }

    }

        public void Show()
    {
        gameObject.SetActive(true);
        GetFishType();
        // The polling started here is stopped when the panel closes, by Hide or by a selection.
        InvokeRepeating("GetFishType", 1f, 1f);
    }

    /// <summary>
    /// Passes the chosen type to the pool view, then closes the panel and stops the polling.
    /// </summary>
    void SelectedValue(int value)
    {
        pv.UpdateLightningLock(value);
        gameObject.SetActive(false);
        CancelInvoke("GetFishType");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        CancelInvoke("GetFishType");

        }

        // Update is called once per frame
        void Update()
    {

    }

    public void GetFishType()
    {
        Dictionary<int, int> ft = gameArea.GetFishType;

            bool isC7 = false;
            bool isC8 = false;
            bool isC200 = false;
            int c200Type = 0;
			//special  7
			//boss type 8

            foreach (var t in ft.Keys)
        {
                // These flags come only from plain fish inside the game area, and the scan runs
                // only when the type map holds at least one id. c200Type ends up as the type of
                // the last fish found between 201 and 299.
                foreach (var c in gameArea.GetFishBehavior.Values)
                {
                    if(c.FishType > 200 && c.FishType < 300)
                    {
                        isC200 = true;
                        c200Type = c.FishType;
                    }
                    if(c.fish.specialType == 7)
                    {
                        isC7 = true;
                    }
                    if(c.fish.specialType == 8)
                    {
                        isC8 = true;
                    }

                if (isC7 && isC200 && isC8)
                    break;
            }
        }

        foreach (var b in fishBtn)
            {
            // The group button 100 lights up when any of types 101 to 105 is present.
            if (b.type == 100)
            {
                if (ft.ContainsValue(101) ||
                    ft.ContainsValue(102) ||
                    ft.ContainsValue(103) ||
                    ft.ContainsValue(104) ||
                    ft.ContainsValue(105))
                {
                    // Full white means the type is available; grey 72 means it is not. Only the
                    // tint changes here.
                    b.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
                else
                {
                    b.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                }
            }
            else if (b.type == 300)
            {
                if (isC7)
                {
                    b.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
                else
                {
                    b.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                }
                }
            else if (b.type == 301)
            {
                if (isC8)
                {
                    b.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                }
                else
                {
                    b.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                }
                }
            else if (b.type == 200)
            {
                if (isC200)
                {
                    b.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        // A fish of type 203, for example, shows swSprite[2], and button 18 is
                        // rebound to select 203 itself. When no such fish is present, the sprite
                        // and listener keep their last values.
                        b.btn.GetComponent<Image>().sprite = swSprite[c200Type - 201];
                    fishBtn[18].btn.onClick.RemoveAllListeners();
                        fishBtn[18].btn.onClick.AddListener(() => SelectedValue(c200Type));
                    }
                    else
                {
                    b.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                }
            }
                else
                {
                    // Every other button lights up on an exact type match among all registered
                    // targets.
                    if (ft.ContainsValue(b.type))
                    {
                        b.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        b.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
            }
    }
}

}
