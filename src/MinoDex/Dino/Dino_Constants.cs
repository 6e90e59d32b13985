/*
 * Static tables shared by the game: the allowed bet values and preset coin layouts.
 */
using UnityEngine;

namespace MinoDex.Dino
{
    public static class Dino_Constants
    {
        /// <summary>
        /// Order matters here: Dino_SeatInfo stores a bet as its index in this array, so a bet of 5
        /// maps to index 3.
        /// </summary>
        public static int[] _betAmountArray = new int[] { 1, 2, 3, 5, 10 };

        /// <summary>
        /// Five grids centred on the origin with 0.6 spacing: 1x1, 2x2, 3x2, 4x3 and 5x4, giving 1,
        /// 4, 6, 12 and 20 points. The outer index picks a grid and the inner index picks a slot,
        /// read row by row from top left. These sizes equal the coin counts chosen in
        /// Dino_CoinDroping.Init.
        /// </summary>
        public static Vector2[][] coinSpawnPosition = new Vector2[][]
        {
            new Vector2[]
            {
                Vector2.zero
            },
            new Vector2[]
            {
                new Vector2(-0.3f, 0.3f),
                new Vector2(0.3f, 0.3f),
                new Vector2(-0.3f, -0.3f),
                new Vector2(0.3f, -0.3f)
            },
            new Vector2[]
            {
                new Vector2(-0.6f, 0.3f),
                new Vector2(0f, 0.3f),
                new Vector2(0.6f, 0.3f),
                new Vector2(-0.6f, -0.3f),
                new Vector2(0, -0.3f),
                new Vector2(0.6f, -0.3f)
            },
            new Vector2[]
            {
                new Vector2(-0.9f, 0.6f),
                new Vector2(-0.3f, 0.6f),
                new Vector2(0.3f, 0.6f),
                new Vector2(0.9f, 0.6f),
                new Vector2(-0.9f, 0),
                new Vector2(-0.3f, 0),
                new Vector2(0.3f, 0),
                new Vector2(0.9f, 0),
                new Vector2(-0.9f, -0.6f),
                new Vector2(-0.3f, -0.6f),
                new Vector2(0.3f, -0.6f),
                new Vector2(0.9f, -0.6f)
            },
            new Vector2[]
            {
                new Vector2(-1.2f, 0.9f),
                new Vector2(-0.6f, 0.9f),
                new Vector2(0f, 0.9f),
                new Vector2(0.6f, 0.9f),
                new Vector2(1.2f, 0.9f),
                new Vector2(-1.2f, 0.3f),
                new Vector2(-0.6f, 0.3f),
                new Vector2(0, 0.3f),
                new Vector2(0.6f, 0.3f),
                new Vector2(1.2f, 0.3f),
                new Vector2(-1.2f, -0.3f),
                new Vector2(-0.6f, -0.3f),
                new Vector2(0f, -0.3f),
                new Vector2(0.6f, -0.3f),
                new Vector2(1.2f, -0.3f),
                new Vector2(-1.2f, -0.9f),
                new Vector2(-0.6f, -0.9f),
                new Vector2(0, -0.9f),
                new Vector2(0.6f, -0.9f),
                new Vector2(1.2f, -0.9f)
            }
        };
    }
}
