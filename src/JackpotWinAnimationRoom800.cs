/*
 * Specializes the Zeus jackpot animation: it plays its own clip as the background sound and writes
 * the counter to a tk2dTextMesh instead of an EasyFontTextMesh.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class JackpotWinAnimationRoom800 : JackpotWinAnimationZeus
{
    public AudioClip jackpotWinBGM;

    /// <summary>
    /// Replaces both audio branches of the base method.
    /// </summary>
    public override void PlayJackpotBGSound()
    {
        SoundManager.PlaySFX(jackpotWinBGM);
    }

    protected override void ResetJackpotAmount ()
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = "0";
    }

    protected override void ShowTotalAmount(float value)
    {
        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
    }
}
