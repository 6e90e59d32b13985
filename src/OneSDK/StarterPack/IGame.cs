// Project class (was missing): what a host tells a game (each game's GameImpl implements it).
namespace OneSDK.StarterPack
{
    public interface IGame
    {
        /// <summary>
        /// First ticket of a session, with the current settings and environment code.
        /// </summary>
        void OnInitialize(int code, string ticket, float musicVolume, float sfxVolume, int languageCode, int environment);

        /// <summary>
        /// A later ticket for the same session.
        /// </summary>
        void OnNewTicketArrived(int code, string ticket);

        void OnError(int code, string message);

        /// <summary>
        /// The host is leaving the game scene.
        /// </summary>
        void OnCleanup();
    }
}
