/*
 * Variant of the bet manager whose add and remove buttons stop at the ends of the line-bet range
 * instead of wrapping, dimming and disabling whichever button can go no further. Each click first
 * re-enables and lights the opposite button, then either replays the end sound and disables the
 * pressed button, or steps the index, plays that step's sound and disables the button if the step
 * reached an end. Sound comes from GameAudioManager when present, using its generic increase or
 * decrease clip if its line-bet clip list is empty, or otherwise from the lineBetSfx array. The
 * overridden PressEffect relights a button only while the index is strictly inside the range.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

public class SM_BetManagerV2 : SM_BetManager
{
    public override void AddGameBet()
    {
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            // At the top index the press flash is skipped, so the add button stays dim.
            if (betList != (_lineBetArray.Length - 1))
            {
                DimBtn(slotMachineAddBetButton);
                StartCoroutine(PressEffect(slotMachineAddBetButton));
            }

            // Any add click leaves room to go down, so remove is enabled and lit again.
            slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
            LightBtn(slotMachineRemoveBetButton);
            // At the top end the index is not changed: the top sound replays and add is disabled,
            // while the slot data and text below are rewritten with the same value.
            if (betList == (_lineBetArray.Length - 1))
            {
                if (audioManager != null)
                {
                    if (audioManager.clip.lineBetSfx.Length <= 0)
                    {
                        audioManager.UIButtonSfx(audioManager.clip.IncreaseBetSfx);
                    }
                    else
                    {
                        audioManager.LineBetSfx(_lineBetArray.Length - 1);
                    }

                }
                else
                {
                    // Without an audio manager, lineBetSfx must hold a clip for the last index.
                    lineBetSfx[_lineBetArray.Length - 1].PlaySfx();

                }
                slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;
                DimBtn(slotMachineAddBetButton);
            }
            else if (betList != (_lineBetArray.Length - 1))
            {
                betList++;
                // Finds the entry equal to the new index: with three values, moving from 1 to 2
                // plays sound 2, and because 2 is the last index, add is then dimmed and disabled.
                for (int i = 1; i <= (_lineBetArray.Length - 1); i++)
                {
                    if (betList == i)
                    {
                        if (audioManager != null)
                        {
                            if (audioManager.clip.lineBetSfx.Length <= 0)
                            {
                                audioManager.UIButtonSfx(audioManager.clip.IncreaseBetSfx);
                            }
                            else
                            {
                                audioManager.LineBetSfx(i);
                            }
                        }
                        else
                        {
                            lineBetSfx[i].PlaySfx();

                        }

                        // Add is enabled first and disabled only if this step landed on the top
                        // index.
                        slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = true;
                        if (betList == (_lineBetArray.Length - 1))
                        {
                            DimBtn(slotMachineAddBetButton);
                            slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;
                        }
                    }
                }

            }
            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
    }

    public override void RemoveGameBet()
    {
        inSpinning = spinManager.inSpinning;
        inChecking = spinManager.inChecking;
        if (!inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            // At index 0 the press flash is skipped, so the remove button stays dim.
            if (betList != 0)
            {
                DimBtn(slotMachineRemoveBetButton);
                StartCoroutine(PressEffect(slotMachineRemoveBetButton));
            }
            // Any remove click leaves room to go up, so add is enabled and lit again.
            slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = true;
            LightBtn(slotMachineAddBetButton);
            // At the bottom end the index is not changed: sound 0 replays and remove is disabled.
            if (betList == 0)
            {
                if (audioManager != null)
                {
                    if (audioManager.clip.lineBetSfx.Length <= 0)
                    {
                        audioManager.UIButtonSfx(audioManager.clip.DecreaseBetSfx);
                    }
                    else
                    {
                        audioManager.LineBetSfx(0);
                    }
                }
                else
                {
                    lineBetSfx[0].PlaySfx();

                }
                slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = false;
                DimBtn(slotMachineRemoveBetButton);
            }
            else if (betList != 0)
            {
                betList--;
                // Plays the sound for the new index: with three values, moving from 1 to 0 plays
                // sound 0 and then dims and disables remove.
                for (int i = 0; i <= (_lineBetArray.Length - 1); i++)
                {
                    if (betList == i)
                    {
                        if (audioManager != null)
                        {
                            if (audioManager.clip.lineBetSfx.Length <= 0)
                            {
                                audioManager.UIButtonSfx(audioManager.clip.DecreaseBetSfx);
                            }
                            else
                            {
                                audioManager.LineBetSfx(i);
                            }
                        }
                        else
                        {
                            lineBetSfx[i].PlaySfx();

                        }
                        slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
                        if (betList == 0)
                        {
                            slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = false;
                            DimBtn(slotMachineRemoveBetButton);
                        }

                    }
                }

            }
            spinManager.slotdata.lineBet = _lineBetArray[betList];
            textBet.GetComponent<EasyFontTextMesh>().Text = _lineBetArray[betList].ToString();
            spinManager.CalTotalBet();
        }
    }

    /// <summary>
    /// Dims immediately. The coroutine resumes after the click handler has already changed betList,
    /// so the check after the wait sees the new index: with three values, a press moving to index 2
    /// fails betList &lt; 2 and the button stays dim, matching its disabled state.
    /// </summary>
    protected override IEnumerator PressEffect(GameObject PressObject)
    {
        DimBtn(PressObject);
        yield return new WaitForSeconds(0.1f);
        if (betList < (_lineBetArray.Length - 1) && betList > 0)
        {
            LightBtn(PressObject);

        }
    }

    /// <summary>
    /// Changes only the sprite colour to half grey; enabling and disabling are done separately.
    /// </summary>
    public void DimBtn(GameObject obj)
    {
        obj.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    }
    /// <summary>
    /// Restores the sprite to full white without changing whether the button accepts clicks.
    /// </summary>
    public void LightBtn(GameObject obj)
    {
        obj.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

    }
}
