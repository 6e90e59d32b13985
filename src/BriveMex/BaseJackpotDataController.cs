/*
 * Turns a jackpot JSON response into a dictionary of JackpotData keyed by jackpot id and hands it
 * to subclasses. A caller passes the lobby controller through Initialize and the response text
 * through ResolveJackpotData. That method rebuilds the dictionary from scratch and then calls the
 * abstract Setup, where a subclass reads AllJackpotDataDictionary. Destroying the component clears
 * both the controller reference and the dictionary.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

namespace BriveMex
{
    public abstract class BaseJackpotDataController : MonoBehaviour
    {
        protected AppLobbyController appLobbyController;
        /// <summary>
        /// Keyed by JackpotID and rebuilt on every ResolveJackpotData call, so it only holds the
        /// latest response.
        /// </summary>
        protected Dictionary<string, JackpotData> AllJackpotDataDictionary = new Dictionary<string, JackpotData>();


        void Awake()
        {

        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
            // Runs Cleanup so the lobby controller reference and the cached jackpots are released
            // along with the component.
            Cleanup();
        }

        public void Initialize(AppLobbyController _appLobby)
        {
            appLobbyController = _appLobby;
        }

        /// <summary>
        /// Parses the jackpot data response
        /// </summary>
        /// <param name="_response"></param>
        public void ResolveJackpotData(string _response)
        {
            var _jsonResult = JSON.Parse(_response);

            JSONArray _jArray = _jsonResult["jackpots"].AsArray;
            // Cleared before filling so that jackpots missing from the new response do not linger.
            AllJackpotDataDictionary.Clear();
            foreach (JSONNode _node in _jArray)
            {
                var _data = BuildJackpotDataFrom(_node);
                // A repeated JackpotID replaces the earlier entry instead of making Add throw, so
                // the last one in the array wins.
                if (AllJackpotDataDictionary.ContainsKey(_data.id))
                {
                    AllJackpotDataDictionary.Remove(_data.id);
                }
                AllJackpotDataDictionary.Add(_data.id, _data);
            }
            // Setup runs only after the whole array is stored, so subclasses always see the
            // complete set.
            Setup();
        }

        public void Cleanup()
        {
            appLobbyController = null;
            if (AllJackpotDataDictionary != null && AllJackpotDataDictionary.Count > 0)
            {
                AllJackpotDataDictionary.Clear();
            }
        }

        protected abstract void Setup();

        private JackpotData BuildJackpotDataFrom(JSONNode _node)
        {
            JackpotData _jackpotData = new JackpotData();
            // Amount is read by position: index 0 is grand, 1 is major, 2 is minor and 3 is mini.
            // Each double is truncated toward zero by the cast, so 1234.9 becomes 1234.
            JSONArray _amount = _node["Amount"].AsArray;
            _jackpotData.grand = (long)_amount[0].AsDouble;
            _jackpotData.major = (long)_amount[1].AsDouble;
            _jackpotData.minor = (long)_amount[2].AsDouble;
            _jackpotData.mini = (long)_amount[3].AsDouble;
            _jackpotData.id = _node["JackpotID"];
            _jackpotData.name = _node["JackpotName"];
            return _jackpotData;
        }
    }



    public partial class JackpotData
    {
        [SerializeField]
        private double totalJackpot;
        public long grand;
        public long major;
        public long minor;
        public long mini;

        public string id;
        public string name;

        public JackpotData()
        {

        }

        public JackpotData(long grand, long major, long minor, long mini)
        {
            this.grand = grand;
            this.major = major;
            this.minor = minor;
            this.mini = mini;
        }

        public double TotalJackpot
        {
            get
            {
                // Recomputed on every read and cached in the serialized field; grand 1000, major
                // 200, minor 50 and mini 10 give 1260.
                totalJackpot = grand + major + minor + mini;
                return totalJackpot;
            }
        }
    }
}
