/*
 * Maps a tournament room type to its display name through the lobby localization manager.
 */
namespace WelroRio
{
    public static class TournamentUtils
    {
        /// <summary>
        /// Get Localized string of each tournament room type
        /// </summary>
        /// <param name="_type"></param>
        /// <returns></returns>
        public static string GetRoomStrFromType(TournamentRoomType _type)
        {
            // Each call looks the key up in the current locale, so the result follows locale
            // changes. Any type outside the four cases returns the plain text "default" without
            // localization.
            switch (_type)
            {
                case TournamentRoomType.BEGINNER:
                    return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_ordinary");
                case TournamentRoomType.CHALLENGER:
                    return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_premier");
                case TournamentRoomType.EXPERT:
                    return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_mythical");
                case TournamentRoomType.VIP:
                    return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_vip");
                default:
                    return "default";
            }
        }
    }
}
