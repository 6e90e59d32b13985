// Project class (was missing): where the MonkeyKing connectors send their requests.
namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// ServiceUrl is the game service's base URL ending in "/"; each connector appends its
    /// endpoint ("login", "game", "bet", "result", "betinfo"). MonkeyKingGameController sets it
    /// from its scene value before the first request.
    /// </summary>
    public static class MonkeyKingConnectionManager
    {
        private static string serviceUrl = string.Empty;

        public static string ServiceUrl
        {
            get { return serviceUrl; }
            set
            {
                serviceUrl = value ?? string.Empty;
                if (serviceUrl.Length > 0 && !serviceUrl.EndsWith("/"))
                {
                    serviceUrl += "/";
                }
            }
        }
    }
}
