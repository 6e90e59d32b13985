// Project class (was missing): what the Fenrivia slot's GameImpl asks of its data manager (the player's or the bot's).
namespace Fenrivia.Slot
{
    /// <summary>
    /// Implemented by SlotDataManager and SlotDataBotManager: GameImpl hands them the server
    /// address and the host's ticket, a new ticket after a drop, and ends the session.
    /// </summary>
    public interface IDataConnect
    {
        void InitGame(string ip, int port, string token, int environment);
        void ReconnectToGame(string ip, int port, string token);
        void CleanUp();
    }
}
