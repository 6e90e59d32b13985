/*
 * Princess fighter. Each action runs the base animation, then sends the matching princess clip to
 * PlaySfx with no source. The clip therefore plays on the default effects source as a one-shot
 * that can overlap other sounds.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class BattleCharacterPrincess : BattleCharacter
    {
        public override void Attack()
        {
            base.Attack();
            audioManager.PlaySfx(audioManager.clip.princess_Attacking);
        }

        public override void Hurt()
        {
            base.Hurt();
            audioManager.PlaySfx(audioManager.clip.princess_BeingAttacked);
        }

        public override void Defeated()
        {
            base.Defeated();
            audioManager.PlaySfx(audioManager.clip.princess_Lose);
        }

        public override void WinningCry()
        {
            base.WinningCry();
            audioManager.PlaySfx(audioManager.clip.princess_Win);
        }
    }
}
