/*
 * Inspector-set login values: the target environment, UAT by default, plus player id, password and
 * game id, all empty by default.
 */
using UnityEngine;

namespace BriveMex.Utils
{
    public class FakeLoginProperties : MonoBehaviour
    {
        public Configuration.Environment env = Configuration.Environment.UAT;
        public string playerId = string.Empty;
        public string playerPassword = string.Empty;
        public string gameId = string.Empty;
    }
}
