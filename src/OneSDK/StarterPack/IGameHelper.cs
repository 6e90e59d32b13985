// Project class (was missing): what a game asks of its host (lobby app or SDK helper).
namespace OneSDK.StarterPack
{
    /// <summary>
    /// Host side of a game session: implemented by AGameHelper, BriveMex.ValbeTiaGameManager and
    /// Integrate.AdaptiveGameManager, found by games on the object tagged "GameMetadata".
    /// </summary>
    public interface IGameHelper
    {
        void Init(string gameId, IGame game);
        void RequestGameTicket();
        void BackToLobby();
        void BackToAppStart();
        void ReloadScene();
        void ReportError(int code, string message, string gameId);
        string GetGameIdFromLobby();
        string GetGameServiceUrl();
        int EnvironmentCode();
        int GetLanguageCode();
        void ChangeLanguage(int languageCode);
        float GetMusicVolume();
        float GetSfxVolume();
        void SetMusicVolume(float musicValue);
        void SetSfxVolume(float sfxValue);
        bool GetFullScreen();
        void SetFullScreen(bool isFull);
    }
}
