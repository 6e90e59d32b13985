// Missing own enum (BriveMex): build indexes of the app's hub scenes, written from its caller (PopupManager) and Configuration.SCENE_*.
namespace BriveMex
{
    /// <summary>
    /// The same order as Configuration.SCENE_START..SCENE_HTML_TOURNAMENT; the slot lobby is the lobby scene.
    /// </summary>
    public enum Scenes
    {
        AppStart = 0,
        AppLogin = 1,
        AppLoading = 2,
        SlotLobbyRoom = 3,
        AppHtml = 4,
        AppHtmlTournament = 5,
    }
}
