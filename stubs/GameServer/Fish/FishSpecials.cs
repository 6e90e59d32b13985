// Stand-in for the fish/arcade game server: which special fish one game holds (its own type numbers for them).
namespace GameServer.Fish
{
    /// <summary>
    /// The special fish a game's scene holds: the type it knows a boss by, the type of its weapon fish
    /// (0: none of that kind), and whether it plays chain fish (a plain fish with special 7).
    /// </summary>
    public class FishSpecials
    {
        public int bossType;
        public int weaponType;
        public bool chain;
    }
}
