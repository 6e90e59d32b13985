/*
 * Names the lobby's event kinds, numbered implicitly from 0 as the trailing comments show.
 */
namespace BriveMex
{
    public enum LobbyEventType
    {
        loginSuccess,           /* 0 */
        loginFailed,            /* 1 */
        sceneStart,             /* 2 */
        sceneEnd,               /* 3 */
        gamelistReady,          /* 4 */
        logout,                 /* 5 */
        error,                  /* 6 */
        errorCritical,          /* 7 */
        proxyOpen,              /* 8 */
        proxyClose,             /* 9 */
        tournamentStart,        /* 10 */
        /// <summary>
        /// Inserting a member above this one shifts every later number, so a stored integer would
        /// then name a different event.
        /// </summary>
        tournamentEnd,          /* 11 */
    }
}
