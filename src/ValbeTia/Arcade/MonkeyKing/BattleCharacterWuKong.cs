/*
 * WuKong, the hero fighter, voices its actions on the dedicated battle source through
 * PlayBattleSfx. That method swaps the source's clip, so a new cue cuts off the previous one.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class BattleCharacterWuKong : BattleCharacter
    {
        public override void Attack()
        {
            base.Attack();
            audioManager.PlayBattleSfx(audioManager.clip.wuKong_Attacking);
        }

        public override void Hurt()
        {
            base.Hurt();
            // A reference comparison with the manager's Er Lang Shen fighter picks a separate hurt
            // clip for that matchup; every other enemy uses the general hurt clip.
            if (battleManager.EnemyCharacter == battleManager.bcErLangShen)
            {
                audioManager.PlayBattleSfx(audioManager.clip.wuKong_BeingAttackedByELS);
            }
            else
            {
                audioManager.PlayBattleSfx(audioManager.clip.wuKong_BeingAttacked);
            }
        }

        public override void Defeated()
        {
            base.Defeated();
            audioManager.PlayBattleSfx(audioManager.clip.wuKong_Lose);
        }

        public override void WinningCry()
        {
            base.WinningCry();
            audioManager.PlayBattleSfx(audioManager.clip.wuKong_Win);
        }
    }
}
