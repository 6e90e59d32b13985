/*
 * Adds Er Lang Shen's voice to the shared battle actions. Each override plays the base Animator
 * state first, then plays its erlang clip as a one-shot on the default effects source, on top of
 * any sounds already playing there.
 */
using UnityEngine;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class BattleCharacterErLangShen : BattleCharacter
    {
        public override void Attack()
        {
            base.Attack();
            audioManager.PlaySfx(audioManager.clip.erlang_Attacking);
        }

        public override void Hurt()
        {
            base.Hurt();
            audioManager.PlaySfx(audioManager.clip.erlang_BeingAttacked);
        }

        public override void Defeated()
        {
            base.Defeated();
            audioManager.PlaySfx(audioManager.clip.erlang_Lose);
        }

        public override void WinningCry()
        {
            base.WinningCry();
            audioManager.PlaySfx(audioManager.clip.erlang_Win);
        }
    }
}
