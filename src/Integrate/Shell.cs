// Project classes (were missing): the Gen C host shell's scene loader and configuration, as AdaptiveGameManager and the
// games that run inside the host call them. Here the host is this app: scenes load by name and the settings are BriveMex.Configuration's.
using UnityEngine.SceneManagement;

namespace Shell
{
    public static class SceneLoader
    {
        /// <summary>
        /// Replaces the current scene with the host scene of that name. The host faded the change when withTransition
        /// was set; this app has no fader, so the scene loads the same way either way.
        /// </summary>
        public static void ChangeScene(string sceneName, bool withTransition)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}

namespace Shell.Data
{
    public class Configuration
    {
        private static Configuration instance;

        public static Configuration Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Configuration();
                }
                return instance;
            }
        }

        public BriveMex.Configuration.Environment CurrentEnvironment
        {
            get { return BriveMex.Configuration.CurrentEnvironment; }
        }

        public string CurrentAppKeyString
        {
            get { return BriveMex.Configuration.CurrentAppKeyString; }
        }
    }
}
