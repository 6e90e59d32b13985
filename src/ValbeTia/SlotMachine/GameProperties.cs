/*
 * Holds a slot's game id and resolves its operator id and game service URL from a ConnectionBook,
 * keyed by the GameServer value and the inherited environment. Awake and InitSettingWith both run
 * ProcessGameEnvironmentData, which copies slotId into gameId and, for DEV or SIMULATOR, splits
 * the matching URL entry. Language, music and sfx settings live only in this object's fields.
 * Fullscreen and vibration go through DataManager's PlayerPrefs-backed settings.
 */
using System.Collections.Generic;
using UnityEngine;
using OneSDK.StarterPack;

//server
using OneSGameServer;

namespace ValbeTia.SlotMachine
{
    public class GameProperties : AGameHelper
    {
        #region Simulator Settings
        [Header("Simulator Options")]
        [Tooltip("Override server url to localhost simulator")]
        public bool connectLocalhost;

        /// <summary>
        /// Key into the ConnectionBook tables; InitSettingWith replaces it from a protocol version.
        /// </summary>
        public GameServer server;

        /// <summary>
        /// filled with information from DEV/UAT/PRODUCTION key
        /// for the simulator operator id is equal to zero
        /// </summary>
        int opId;



        #endregion

        /// <summary>
        /// the only information used to build the package currently is game id
        /// </summary>
        [Header("DEV GameProperties Info")]
        [Tooltip("Optional Field, kinda nostalgic for these info below")]
        public string gameName = "optional";
        public string slotId = "0";



        //connection configs have been placed in other class, 
        private ConnectionBook connectionBook = new ConnectionBook();


        /// <summary>
        /// Runs the environment lookup before base.Awake, so gameId, opId and gameServiceURL are
        /// already filled when the inherited Awake executes.
        /// </summary>
        protected override void Awake()
        {
            ProcessGameEnvironmentData();

            base.Awake();//from DataManager.GameHelper

        }


        //retrieve the game server version
        public string getProtocolVersion()
        {
            return connectionBook.protocolVersion[server];
        }


        void ProcessGameEnvironmentData()
        {
            /*assign game id using slot id*/
            gameId = slotId;

            try
            {
                switch (environment)
                {
                    // These environments leave opId and gameServiceURL as they are; only gameId
                    // was set.
                    case Configuration.Environment.UNASSIGNED:
                    case Configuration.Environment.PROD:
                    case Configuration.Environment.UAT:

                        break;

                    case Configuration.Environment.DEV:
                        // A DEV entry is read as "operatorId|url", e.g. "12|x" gives opId 12 and
                        // gameServiceURL "x".
                        string[] data = connectionBook.devServerURL[server].Split(new char[] { '|' });

                        opId = int.Parse(data[0]);


                        gameServiceURL = data[1];
                        break;
                    case Configuration.Environment.SIMULATOR:
                        // Simulator entries use the same layout, but their first part is ignored
                        // and opId is set to 0.
                        data = connectionBook.simulatorUrl[server].Split(new char[] { '|' });

                        opId = 0;
                        gameServiceURL = data[1];
                        break;
                }





            }
            catch (System.Collections.Generic.KeyNotFoundException ex)
            {
                // Only a missing key for server is handled here: the URL is cleared, while gameId
                // and any earlier opId remain.
                Debug.LogError("We couldn't find the url entry for key:<color=red>[ " + server + " ]</color>, probably was forgotten to add here in DEV/UAT/Simulator URL section.." + ex.StackTrace);
                gameServiceURL = string.Empty;


            }
        }

        public int OpId()
        {

            return opId;
        }


        public string SlotId()
        {
            return slotId;
        }

        /// <summary>
        /// if asset manager doens't have the game properties, create one
        /// </summary>
        /// <returns></returns>
        public static GameProperties FindOrCreateIt()
        {
            GameProperties gameProperties = FindObjectOfType<GameProperties>();

            if (gameProperties == null)
            {
                GameObject gp = new GameObject();
                // AddComponent runs Awake at once on this active object, so the new instance
                // resolves its data with the default slotId "0".
                gp.AddComponent<GameProperties>();
                gp.name = " >> GameProperties (clone)";
                gameProperties = gp.GetComponent<GameProperties>();
            }



            return gameProperties;

        }


        /// <summary>
        /// during some testing,other properties sometimes will be double so need to destroy latest object
        /// </summary>
        public static void FindAndDestroyIt()
        {
            GameProperties gameProperties = FindObjectOfType<GameProperties>();

            if (gameProperties != null)
            {
                // Destroys the whole GameObject of the first instance found; call again to remove
                // further copies.
                DestroyImmediate(gameProperties.gameObject);
            }
        }

        /// <summary>
        /// Rebinds to the server for the given protocol version and reruns the lookup, so opId, the
        /// URL and gameId match the new server.
        /// </summary>
        public void InitSettingWith(string protocolVersion)
        {

            server = connectionBook.GetGameServer(protocolVersion);
            ProcessGameEnvironmentData();
        }

        #region Game Setting Access used during executions
        /// <summary>
        /// In memory only: these start at 0 and are not persisted, unlike fullscreen and vibration.
        /// </summary>
        int languageCode;
        float systemMusicValue;
        float systemSfxVolume;

        /// <summary>
        /// Only records and logs the code; no locale is applied here, unlike
        /// DataManager.ChangeLanguage.
        /// </summary>
        public override void ChangeLanguage(int languageCode)
        {
            this.languageCode = languageCode;
            string str = messageHeader + "language change updated to " + languageCode;
            Debug.Log(str);
        }
        public override float GetMusicVolume()
        {
            return systemMusicValue;
        }

        public override float GetSfxVolume()
        {
            return systemSfxVolume;
        }

        public override bool GetFullScreen()
        {
            // Reading DataManager.Setting goes through DataManager.Instance, which may spawn the
            // DataManager prefab if none exists.
            return DataManager.Setting.IsFullScreen;
        }

        public override void SetFullScreen(bool isFull)
        {

            // Delegates to whichever helper is held in the shared static instance.
            AGameHelper.instance.SetFullScreen(isFull);
        }


        public override bool GetVibrationOn()
        {
            return DataManager.Setting.Vibration;
        }

        public override void SetVibrationOn(bool isOn)
        {
            DataManager.Setting.Vibration = isOn;
        }


        public override int GetLanguageCode()
        {
            return languageCode;
        }

        /// <summary>
        /// Stores the raw value, whereas DataManager turns any value above 0 into music on.
        /// </summary>
        public override void SetMusicVolume(float musicValue)
        {
            systemMusicValue = musicValue;
        }

        public override void SetSfxVolume(float sfxValue)
        {
            systemSfxVolume = sfxValue;
        }

        public override string GetGameIdFromLobby()
        {
            return gameId;
        }
        #endregion
    }
}
