// Project enum (was missing, written from its caller PoolView): the special weapons the server names in a hit result (Fish5 uses the same numbers as literals).
namespace MinoDex.Fish9
{
    public enum WeaponType
    {
        Lightning = 10,
        Magnet = 11,
        StunMagnet = 12
    }
}
