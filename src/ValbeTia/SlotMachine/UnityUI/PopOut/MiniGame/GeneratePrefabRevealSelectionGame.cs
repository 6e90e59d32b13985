/*
 * Spawns a copy of the prefab given as the first reveal-result element at the picked item's world
 * position, parenting it under this object. Every copy is recorded in a list so that the next
 * pre-active setup can destroy it after the base setup has run.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class GeneratePrefabRevealSelectionGame : RevealSelectionBase
    {
        List<GameObject> generatedObjects;

        void Awake()
        {
            generatedObjects = new List<GameObject>();
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);
            ClearGeneratedObjects();
        }

        protected override void ExecuteSelectedItemRevealResult(SelectableItem selectedGameObject, object[] result)
        {
            GeneratePrefab((GameObject)result[0], selectedGameObject.transform.position);
        }

        void ClearGeneratedObjects()
        {
            for(int i = 0; i < generatedObjects.Count; i++)
            {
                Destroy(generatedObjects[i]);
            }
        }

        void GeneratePrefab(GameObject prefab, Vector3 position)
        {
            GameObject obj = Instantiate(prefab);
            generatedObjects.Add(obj);
            obj.transform.SetParent(transform);
            // SetParent keeps the world transform by default, so the local scale is reset
            // afterwards so that the copy takes on the parent's scale. The world position is
            // assigned last so that it still lands on the selected item.
            obj.transform.localScale = Vector3.one;
            obj.transform.position = position;
        }
    }
}
