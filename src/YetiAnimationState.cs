/*
 * Drives a character Animator and matching sound effects from slot machine events. Clicks play the
 * afk animation, and win lines choose clap, dance or idle by the ratio of win to bet. Reel climax,
 * free spin, jackpot and big win events play excited, yes or dance. Handlers are attached in
 * OnEnable and removed in OnDisable, so a disabled object does not react. SpinManager is found
 * once in Awake and read for the win and bet totals.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class YetiAnimationState : MonoBehaviour
{
    public AudioClip yesSfx;
    public AudioClip afkSfx;
    public AudioClip clapSfx;
    public AudioClip danceSfx;
    public AudioClip excitedSfx;

    private SpinManager spinManager;

    private void Awake()
    {
        // Turns the Animator on before any event handler calls Play.
        GetComponent<Animator>().enabled = true;
        spinManager = FindObjectOfType<SpinManager>();
    }

    private void OnEnable()
    {
        GetComponent<tk2dUIItem>().OnClick += AnimateYetiAfk;
        SlotMachineEvent.OnWinLineEvent += AnimateYetiClap;
        SpinManager.OnFreeSpinAnimate += AnimateYetiFreeSpinYes;
        SlotMachineEvent.OnReelClimaxEvent += AnimateYetiExcited;
        SlotMachineEvent.OnJackpotEvent += AnimateYetiYes;
        SlotMachineEvent.OnBigWinEvent += AnimateYetiBigWinDance;
    }

    private void OnDisable()
    {
        GetComponent<tk2dUIItem>().OnClick -= AnimateYetiAfk;
        SlotMachineEvent.OnWinLineEvent -= AnimateYetiClap;
        SpinManager.OnFreeSpinAnimate -= AnimateYetiFreeSpinYes;
        SlotMachineEvent.OnReelClimaxEvent -= AnimateYetiExcited;
        SlotMachineEvent.OnBigWinEvent -= AnimateYetiBigWinDance;
        SlotMachineEvent.OnJackpotEvent -= AnimateYetiYes;
    }

    private void Start()
    {
    }

    private void AnimateYetiAfk()
    {
        SoundManager.PlaySFX(afkSfx);
        GetComponent<Animator>().Play("afk");
    }

    /// <summary>
    /// A win from 3x to 8x the bet, both ends included, claps with sound; above 8x it dances with
    /// no sound; below 3x it returns to idle. For example with a bet of 10, wins of 30 or 80 clap,
    /// 81 dances and 29 idles. winLineCount is not read.
    /// </summary>
    private void AnimateYetiClap(int winLineCount)
    {
        if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet * 3 && spinManager.slotdata.totalWin <= spinManager.slotdata.totalBet * 8)
        {
            SoundManager.PlaySFX(clapSfx);
            GetComponent<Animator>().Play("clap");
        }
        else if (spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 8)
        {
            GetComponent<Animator>().Play("dance");
        }
        else
        {
            GetComponent<Animator>().Play("idle");
        }
    }

    private void AnimateYetiDance(bool isShowing, int winIconCode, int totalKindOfWin, int iconPos)
    {
        GetComponent<Animator>().Play("dance");
    }

    /// <summary>
    /// Only a show event starts the dance; a hide event leaves the current animation playing.
    /// </summary>
    private void AnimateYetiBigWinDance(bool isShow)
    {
        if (isShow)
        {
            GetComponent<Animator>().Play("dance");
        }
    }

    private void AnimateYetiIdle()
    {
        GetComponent<Animator>().Play("idle");
    }

    private void AnimateYetiExcited()
    {
        SoundManager.PlaySFX(excitedSfx);
        GetComponent<Animator>().Play("excited");
    }

    private void AnimateYetiFreeSpinYes()
    {
        SoundManager.PlaySFX(yesSfx);
        GetComponent<Animator>().Play("yes");
    }

    /// <summary>
    /// Only the show event plays the sound and animation; the free spin handler does the same with
    /// no flag to check.
    /// </summary>
    private void AnimateYetiYes(bool isShow)
    {
        if (isShow)
        {
            SoundManager.PlaySFX(yesSfx);
            GetComponent<Animator>().Play("yes");
        }
    }
}
