/*
 * Places an animated copy of each symbol over every cell of the slot grid and shows or hides them
 * one at a time. Start looks up the reel spin manager and slot machine core, then Initialize runs.
 * Initialize gives each column and row its own prefab copy under that cell's reel slot, hides
 * every child symbol, and maps numeric child names to child positions. ShowAnimateSymbol turns a
 * reel, a row and a symbol id into those two indexes. Both lookups are built in Initialize, so
 * they must exist before ShowAnimateSymbol is called.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.Utils;

public class AnimatorSymbolController : MonoBehaviour {
    [Space(15)]
    public GameObject animateSymbolPrefab;

    private ReelSpinManager spinManager;
    private SlotMachineCore currentSlotMachine;

    /// <summary>
    /// Jagged array: the outer index is the cell (col * Rows() + row), and the inner index is a
    /// child position within that cell's prefab copy.
    /// </summary>
    private GameObject[][] animateSymbol;
    /// <summary>
    /// Maps a symbol id, parsed from a child's name, to that child's index. It is read from the
    /// first cell only and used for every cell, because every copy comes from the same prefab.
    /// </summary>
    private Dictionary<int, int> symbolCode;

    public float zPosition = -0.05f;

    void Start () {
        spinManager = FindObjectOfType<ReelSpinManager>();
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        Initialize();
    }

    void Initialize()
    {
        animateSymbol = new GameObject[currentSlotMachine.Cols() * currentSlotMachine.Rows()][];
        
        for (int col=0; col < currentSlotMachine.Cols();col++)
        {
            ReelManagerV3 reelManagerV3 = spinManager.slotReelsObject[col].GetComponent<ReelManagerV3>();
            for (int row=0;row< currentSlotMachine.Rows();row++)
            {
                GameObject createObj = Instantiate(animateSymbolPrefab);
                createObj.name = animateSymbolPrefab.name;
                // Passing false makes the scale, rotation and position set below relative to the
                // reel slot.
                createObj.transform.SetParent(reelManagerV3.slotReels[row].transform, false);
                createObj.transform.localScale = Vector3.one;
                createObj.transform.localRotation = Quaternion.identity;
                createObj.transform.localPosition = new Vector3(0, 0, this.zPosition);

                // With 3 rows, column 2 and row 1 give index 2 * 3 + 1 = 7.
                int i = col * currentSlotMachine.Rows() + row;
                animateSymbol[i] = new GameObject[createObj.transform.childCount];
                
                for (int j = 0; j < createObj.transform.childCount;j++) //each child is a symbol
                {
                    animateSymbol[i][j] = createObj.transform.GetChild(j).gameObject;
                    // Every symbol starts hidden until ShowAnimateSymbol turns it on.
                    ShowAnimateSymbolByIndex(i,j,false);
                }
            }
        }

        symbolCode = new Dictionary<int, int>();
        int symbolId;

        // Needs at least one cell, since only animateSymbol[0] is read.
        for (int i = 0;i< animateSymbol[0].Length;i++)
        {
            // Children whose names are not integers get no entry. A duplicate id keeps the first
            // child's index.
            if (int.TryParse(animateSymbol[0][i].name, out symbolId))
            {
               if (!symbolCode.ContainsKey(symbolId))
                    symbolCode.Add(symbolId, i);
            }
          
        }
    }

    public void ShowAnimateSymbol(int reelIndex, int row, int symbol, bool isShow)
    {
        // An unknown id logs an error and leaves every symbol unchanged.
        if (!symbolCode.ContainsKey(symbol))
        {
            Debug.LogError("Symbol not found : " + symbol);
            return;
        }
        // reelIndex is the column, so this uses the same col * Rows() + row formula as Initialize.
        ShowAnimateSymbolByIndex(reelIndex * currentSlotMachine.Rows() + row, symbolCode[symbol], isShow);
    }
    protected virtual void ShowAnimateSymbolByIndex(int positionIndex, int symbolIndex,bool isShow)
    {
        animateSymbol[positionIndex][symbolIndex].SetActive(isShow);
    }
}
