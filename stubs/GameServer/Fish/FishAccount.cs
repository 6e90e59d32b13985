// Stand-in for the fish/arcade game server: a player account (login, ticket, credit) and the server-played seat.
namespace GameServer.Fish
{
    /// <summary>
    /// One player of the stand-in fish server. The credit is the player's balance: it goes down
    /// by each shot's bet and up by each catch's payout. A bot account has no session; the
    /// server plays it.
    /// </summary>
    public class FishAccount
    {
        public int id;
        public string username;
        public string password;
        public string nickname;
        public double credit;
        public int avatarId;
        public bool suspended;
        public bool isBot;

        /// <summary>The connection this account is playing on, or null.</summary>
        internal FishSession session;
        /// <summary>The table joined with (1,1), or null.</summary>
        internal FishTable table;
    }
}
