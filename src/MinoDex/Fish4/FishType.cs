// Project enum (was missing, written from its callers): the boss target types as the server sends them (PoolView spawns 102 dragon, 105 crocodile, 107 dragon2).
namespace MinoDex.Fish4
{
    public enum FishType
    {
        DRAGON = 102,
        CROC = 105,
        DRAGON2 = 107
    }
}
