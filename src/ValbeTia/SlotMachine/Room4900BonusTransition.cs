/*
 * Plays the pyramid DragonBones armature's spin clip once whenever PlayAnimation is called.
 */
using DragonBones;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room4900BonusTransition : MonoBehaviour
    {
        public UnityArmatureComponent pyramid;
        
        public void PlayAnimation()
        {
            this.pyramid.animation.Play("pyramid_spin", 1);
        }
    }
}
