/*
 * Panel of buttons for choosing a lightning target type. While shown, it re-reads the play area
 * every second and colours each button white when a matching target is present, grey otherwise.
 * Picking a button passes its type to PoolView.UpdateLightningLock, closes the panel and stops the
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace MinoDex.Fish9
{
public class Fish_LightningClickView : MonoBehaviour
{
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private FishType[] fishBtn;

    private Fish_GameAreaBehavior gameArea;
    private PoolView pv;

    public Sprite[] swSprite;

    private void Awake()
    {
        gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
        pv = FindObjectOfType<PoolView>();
        closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
        for (int i = 0; i < fishBtn.Length; i++)
        {
            // Copying the type into a local gives each listener its own value. Capturing i instead
            // would read i after the loop had ended.
            int x = fishBtn[i].type;
            fishBtn[i].btn.onClick.AddListener(() => SelectedValue(x));
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        GetFishType();
        // InvokeRepeating calls by name, so renaming GetFishType silently stops the refresh. Hide
        // and SelectedValue cancel it by the same name.
        InvokeRepeating("GetFishType", 1f, 1f);
    }

    /// <summary>
    /// Closing here cancels the repeating refresh, as Hide does.
    /// </summary>
    private void SelectedValue(int value)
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


    [System.Serializable]
    public class FishType
    {
        public int type;
        public Button btn;
    }
    void Update()
    {
    }

    public void GetFishType()
    {
        Dictionary<int, int> dic = gameArea.GetFishType;
        bool hasCrab = false;
        bool hasBulbFish = false;
        bool hasSWFish = false;
        int hasSWId = 0;
        // The flags come only from the values in fishBehaviorDic: hasSWFish from any FishType 201
        // to 299, and hasCrab and hasBulbFish from specialType 7 and 8. The scan repeats once per
        // key in the type map, so with an empty map all flags stay false. hasSWId ends as the last
        // matching type met.
        foreach (int key in dic.Keys)
        {
            foreach (FishBehavior fb in gameArea.GetFishBehavior.Values)
            {
                if (fb.FishType > 200 && fb.FishType < 300)
                {
                    hasSWFish = true;
                    hasSWId = fb.FishType;
                }
                if (fb.fish.specialType == 7)
                    hasCrab = true;
                if (fb.fish.specialType == 8)
                    hasBulbFish = true;
                if (hasCrab && hasSWFish && hasBulbFish)
                    break;
            }
        }
        foreach (FishType ft in fishBtn)
        {
            if (ft.type == 100)
            {
                // Button 100 lights if any stored type is 101 through 105.
                if (dic.ContainsValue(101) || dic.ContainsValue(102) || dic.ContainsValue(103) || dic.ContainsValue(104) || dic.ContainsValue(105))
                    ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                else
                    ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                continue;
            }
            else if (ft.type == 300)
            {
                if (hasCrab)
                    ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                else
                    ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                continue;
            }
            else if (ft.type == 301)
            {
                if (hasBulbFish)
                    ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                else
                    ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                continue;
            }
            else if (ft.type == 200)
            {
                if (hasSWFish)
                {
                    ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                    // The sprite index is the type minus 201, so type 203 shows swSprite[2]. The
                    // listener on fishBtn[18] is replaced so that a click sends the found type.
                    ft.btn.GetComponent<Image>().sprite = swSprite[hasSWId - 201];
                    fishBtn[18].btn.onClick.RemoveAllListeners();
                    fishBtn[18].btn.onClick.AddListener(() => SelectedValue(hasSWId));
                }
                else
                    ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                continue;
            }

            // Every other button lights only when its own type is stored as a value in the type
            // map.
            if (dic.ContainsValue(ft.type))
                ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            else
                ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
        }
    }
}
}
