/*
 * Switches groups of GameObjects on and off in three ways: by a named preset that lists objects to
 * enable and disable, by enabling exactly one object of a list by index, or by enabling a chosen
 * subset of that list.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils {
    public class GameObjectActivationHelper : MonoBehaviour {

        [System.Serializable]
        public class ActivationProperties {

            public string propertiesKey;
            public GameObject[] objectsToActivate;
            public GameObject[] objectsToDeactivate;

        }

        [SerializeField]
        private GameObject[] gameObjectList;
        [SerializeField]
        private ActivationProperties[] activationPropertieses;

        public void ExecuteActivation(string key) {
            for (int i = 0; i < activationPropertieses.Length; i++) {
                // Activation runs before deactivation, so an object in both lists of a matching
                // preset ends up inactive. Every preset with the key is applied.
                if (activationPropertieses[i].propertiesKey == key) {
                    GameObject[] objectsToActivate = activationPropertieses[i].objectsToActivate;
                    GameObject[] objectsToDeactivate = activationPropertieses[i].objectsToDeactivate;
                    for (int j = 0; j < objectsToActivate.Length; j++) {
                        objectsToActivate[j].SetActive(true);
                    }
                    for (int j = 0; j < objectsToDeactivate.Length; j++) {
                        objectsToDeactivate[j].SetActive(false);
                    }
                }
            }
        }

        public void ExecuteActivationWithIndex(int index) {
            for (int i = 0; i < gameObjectList.Length; i++) {
                // An index outside the list, such as -1, leaves every object inactive.
                if (i == index) {
                    gameObjectList[i].SetActive(true);
                } else {
                    gameObjectList[i].SetActive(false);
                }
            }
        }

        public void ExecuteActivationWithIndexes(int[] indexes) {
            for (int i = 0; i < gameObjectList.Length; i++) {
                gameObjectList[i].SetActive(false);
            }
            for (int i = 0; i < indexes.Length; i++) {
                int index = indexes[i];
                // Out-of-range indexes are skipped. With four objects and indexes {1, 5, 3},
                // objects 1 and 3 end up active and the rest inactive.
                if (index >= 0 && index < gameObjectList.Length) { 
                    gameObjectList[index].SetActive(true);
                }
            }
        }

    }

}
