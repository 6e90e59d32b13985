/*
 * Lays out reel icons in the scene. Preprocess looks up the scene's SlotMachineCore and
 * ReelSpinManager, and Generate and Arrange both call it first, so the lookups are redone on every
 * call. Generate adds one empty child named ReelX under parent. Arrange stacks the icons of every
 * reel vertically.
 */
using UnityEngine;
using ValbeTia.SlotMachine;

public class ReelContentGenerator : MonoBehaviour
{
    public Transform parent;
    public GameObject iconPrefab;
    /// <summary>
    /// Vertical step between icons on one reel: icon j goes to y = j * slotIconDiffs, so a value of
    /// 1.5 places icons at 0, 1.5, 3.0.
    /// </summary>
    public float slotIconDiffs;

    SlotMachineCore currentSlotMachine;
    ReelSpinManager reelSpinManager;

    public void Preprocess()
    {
        // FindObjectOfType returns null when no such component is active, and Generate and Arrange
        // would then throw.
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        reelSpinManager = FindObjectOfType<ReelSpinManager>();
    }

    public void Generate()
    {
        Preprocess();

        Debug.Log("about to generate something.. " + currentSlotMachine.Cols() + " rows: " + currentSlotMachine.Rows());

        GameObject icon = new GameObject();
        icon.transform.parent = parent;
        icon.transform.localPosition = Vector3.zero;

        icon.name = "ReelX";
    }

    public void Arrange()
    {
        Preprocess();

        Debug.Log("Arrange the reels");

        int count = 0;
        for (int i = 0; i < reelSpinManager.slotReelsObject.Length; i++)
        {
            GameObject[] icons = reelSpinManager.slotReelsObject[i].GetComponent<ReelManager>().slotReels;

            for (int j = 0; j < icons.Length; j++)
            {
                GameObject icon = icons[j];
                // Only y is changed, using the icon's index in slotReels; x and z keep their
                // current local values.
                icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, j * slotIconDiffs, icon.transform.localPosition.z);

                count++;
            }
        }

        Debug.Log("arrange a total of icons in the reel: " + count);
    }
}
