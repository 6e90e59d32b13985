/*
 * Lets a component expose the custom audio object it supports.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public interface ISupportCustomAudioV2
    {
        ICustomAudioV2 GetCustomAudioV2();
    }
}
