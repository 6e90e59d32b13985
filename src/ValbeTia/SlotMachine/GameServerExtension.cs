// Project class (was missing): the jackpot pool name of a game server (the rooms' SlotMachineCore.JackpotName).
using OneSGameServer;

namespace ValbeTia.SlotMachine
{
    public static class GameServerExtension
    {
        /// <summary>
        /// Rooms of one game server share one progressive jackpot pool, named after the server
        /// ("P051", "Godzilla"...).
        /// </summary>
        public static string JackpotName(this GameServer server)
        {
            return server.ToString();
        }
    }
}
