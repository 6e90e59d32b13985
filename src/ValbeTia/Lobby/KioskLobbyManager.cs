// Project class (was missing): the Gen A kiosk lobby, a tile list like LobbyContentManager's.
namespace ValbeTia.Lobby
{
    public class KioskLobbyManager : LobbyContentManager
    {
    }
}
