/*
 * Maps short string keys to six-digit game id strings. GetGameId rebuilds the table through Init
 * on every call, so no separate setup call is needed, and it returns null for an unknown key.
 */
using System.Collections.Generic;

namespace Fenrivia.Slot
{
    public class FenriviaGameId
    {
        private Dictionary<string, string> gameId = new Dictionary<string, string>();

        public void Init()
        {
            // Reassigning the dictionary first stops Add from throwing on duplicate keys when Init
            // runs again.
            gameId = new Dictionary<string, string>();
            gameId.Add("2", "800002");
            gameId.Add("5", "800005");
            gameId.Add("1", "800006");
            gameId.Add("4", "800012");
            gameId.Add("10", "800010");
            gameId.Add("7", "800011");
            gameId.Add("8", "800001");
            gameId.Add("9", "800003");
            gameId.Add("11", "800007");
            gameId.Add("12", "800004");
            gameId.Add("13", "800008");
            gameId.Add("14", "800009");
            gameId.Add("15", "800013");
        }

        public string GetGameId(string key)
        {
            Init();

            string value = string.Empty;

            // On a miss, TryGetValue overwrites value with null, so the caller gets null rather
            // than string.Empty.
            gameId.TryGetValue(key, out value);

            return value;
        }
    }
}
