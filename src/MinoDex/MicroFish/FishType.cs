// Joined from MinoDex.Fish4.FishType (written from its callers there), namespace changed to MinoDex.MicroFish: the boss target types as the server sends them.
namespace MinoDex.MicroFish
{
    public enum FishType
    {
        DRAGON = 102,
        CROC = 105,
        DRAGON2 = 107
    }
}
