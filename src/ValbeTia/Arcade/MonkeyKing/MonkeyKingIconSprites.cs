// Shared part of missing project classes (a helper written with them, not in the code): picks the sprite of a MonkeyKing icon (two digits: character then colour).
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public static class MonkeyKingIconSprites
    {
        /// <summary>
        /// Sprites are ordered 11, 12, 13, 21 ... 43; null for an icon outside the set.
        /// </summary>
        public static Sprite Get(Sprite[] sprites, int icon)
        {
            int index = (icon / 10 - 1) * 3 + (icon % 10 - 1);
            if (sprites == null || icon < 11 || index < 0 || index >= sprites.Length)
            {
                return null;
            }
            return sprites[index];
        }
    }
}
