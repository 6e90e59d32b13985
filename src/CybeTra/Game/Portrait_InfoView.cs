/*
 * Writes the table's bet limits and the current round name into Text components. The main view
 * fills the limits from the table init data and the round name on each new game and bet round.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_InfoView : MonoBehaviour
    {
        [SerializeField] private GameObject minObj;
        [SerializeField] private GameObject maxObj;
        [SerializeField] private GameObject roundNameObj;

        public void InitTableInfo(int minValue, int maxValue)
        {
            minObj.GetComponent<Text>().text = minValue.ToString();
            maxObj.GetComponent<Text>().text = maxValue.ToString();
        }

        public void InitRoundName(string roundName)
        {
            roundNameObj.GetComponent<Text>().text = roundName;
        }

    }
}
