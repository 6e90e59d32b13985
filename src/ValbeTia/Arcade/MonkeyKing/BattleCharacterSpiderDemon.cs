/*
 * Spider Demon fighter. Its four overrides pair each base animation with a spider clip, played as
 * a one-shot on the default effects source through PlaySfx, so it can sound over other effects.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class BattleCharacterSpiderDemon : BattleCharacter
    {

        public override void Attack()
        {
            base.Attack();
            audioManager.PlaySfx(audioManager.clip.spider_Attacking);
        }

        public override void Hurt()
        {
            base.Hurt();
            audioManager.PlaySfx(audioManager.clip.spider_BeingAttacked);
        }

        public override void Defeated()
        {
            base.Defeated();
            audioManager.PlaySfx(audioManager.clip.spider_Lose);
        }

        public override void WinningCry()
        {
            base.WinningCry();
            audioManager.PlaySfx(audioManager.clip.spider_Win);
        }
    }
}
