/*
 * Game room handler that adds no behaviour of its own to the base handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Game
{
    public class LiveStreamPrefabGameRoomHandler : BasePrefabGameRoomHandler
    {
        protected override void Start()
        {
            base.Start();
        }
    }
}
