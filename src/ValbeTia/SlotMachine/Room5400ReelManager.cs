/*
 * Customises reel stopping for this slot room on top of ReelManagerV3. It picks per-reel stop
 * sounds from the symbols on the stopped reel, stops in two stages that first align the reel to
 * whole symbol steps, and bounces back to the rest position along a curve. StopSpinningReel
 * records StopSpinningReelParams and either completes at once or arms isSetStopSpining for a
 * smooth stop. ReelCompleteSpinning places the reel at the overspin offset and starts
 * ReelBounceBack, which signals the stop and, on the last reel, clears the static counters used by
 * the sound scheme.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
public class Room5400ReelManager : ReelManagerV3
{
	/// <summary>
	/// Static, so all reels share these counts within a spin; ResetStats clears them when the last
	/// reel finishes bouncing back.
	/// </summary>
	public static int scatterCounter = 0;
	public static int jackpotCounter = 0;
	public static int bonusCounter = 0;
	public static int wildCounter = 0;

public override void PlayReelStopSoundScheme(int reelNumber)
{
	//we only play something for (1) Scatter, (2) Bonus, (3) Jackpot, and (4) Wild.
	AudioClip clip = null;

	// The wild clip is only a fallback, since any clip picked by the checks below replaces it.
	if(IsReelContains(1))
	{
		if(audioManager.clip.reelWildSFX.Length > 0)
		{
			clip = audioManager.clip.reelWildSFX[0];
		}
	}

	// Symbol 5 takes precedence over 25 and 3 through the else-if chain, so only one counter
	// advances per reel.
	if(IsReelContains(5))
	{
		jackpotCounter++;

		if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_15))
		{
			// counter - 1 indexes the clip array, so the second reel holding the symbol uses
			// element 1.
			clip = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
		}
	}
	else if(IsReelContains(25))
	{
		scatterCounter++;

		if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
		{
			clip = audioManager.clip.reelScatterSFX[scatterCounter-1];
		}
	}

	else if(IsReelContains(3))
	{
		bonusCounter++;

		if(CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234))
		{
			clip = audioManager.clip.reelScatterSFX[bonusCounter-1];
		}
	}

	// asReels is indexed by reel number, so the clip plays on that reel's own source.
	if(clip != null)
		audioManager.PlaySfx(clip, audioManager.asReels[reelNumber]);
}

	public override void ResetStats()
	{
		scatterCounter = 0;
		bonusCounter = 0;
		jackpotCounter = 0;
		wildCounter = 0;
	}

    //-------------------------//
    // bouncingback

    protected override IEnumerator ReelBounceBack()
    {
		// The reel moves from originalReelsPosition minus overSpinDeltaY toward
		// originalReelsPosition along bounceBackCurve; with a delta of 0.5 and a curve value of
		// 0.6, y is the original minus 0.2.
		float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;

		float timer = 0;
		while(timer < bounceBackTime)
        {
			transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1 - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		// The final snap is needed because the loop's last write happens before the timer passes
		// bounceBackTime.
		transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);
		DelegateThisReelStop();

		if(stopReelParams.isLastReel)
		{
			Debug.Log("this is the last reel.");
			ResetStats();            
		}
   }

	//-------------------------//
	//bgm

	public void FadeOutBgm()
	{
		if(audioManager != null)
		{
			// The fade is scheduled only for spins with no total win, after a 2 second delay; with
			// no audioManager, SM_AudioManager fades instead whatever the win.
			if (spinManager.slotdata.totalWin == 0)
			{
				fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2.0f, AudioMixerFadeOutBGM).id;
			}				
		}
		else
		{
			SM_AudioManager.Instance.PlayBGMFadeOut(1.0f, 2.0f);
		}
	}
	public override void StopSpinningReel(int reelNumber, bool isImmediately = false, bool isLastReel = false, bool playStopReelSfx = true)
	{
		if (!_isSpinning)
			return;

		// A second stop request while a smooth stop is armed either raises the speed on the smooth
		// path or finishes the reel outright.
		if (isSetStopSpining) //the stop result should and must be pass
		{
			if (useSmoothStop_Immediate)
			{
				targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
				reelOption.reelSpeed = targetMaxSpeed * speedMultiplier;               
			}
			else
			{
				ReelCompleteSpinning();
			}
			return;
		}

		if (this.reelNumber != reelNumber)
		{
			Debug.LogWarning("Reel number does not match. Make sure the reel number is set correctly.\n" +
			"<color=cyan>Target: " + gameObject.name + "</color> <color=magenta>SetNumber: " + this.reelNumber + "</color> <color=yellow>ReceiveNumber: " + reelNumber + "</color>");

			// A mismatched number is logged and then adopted, so later calls use the received
			// value.
			this.reelNumber = reelNumber;
		}

		stopReelParams = new StopSpinningReelParams();
		stopReelParams.reelNumber = reelNumber;
		stopReelParams.isImmediately = isImmediately;
		stopReelParams.isLastReel = isLastReel;
		stopReelParams.playStopReelSfx = playStopReelSfx;

		if (stopReelParams.isImmediately)
		{
			if (useSmoothStop_Immediate)
			{
				targetMaxSpeed = smoothStopSpeed_Immediate <= 0 ? maxSpeed : smoothStopSpeed_Immediate;
				reelOption.reelSpeed = targetMaxSpeed * speedMultiplier; 
			}
			else
			{
				ReelCompleteSpinning();
				return;
			}
		}
		else if (!useSmoothStop_Auto)
		{
			ReelCompleteSpinning();
			return;
		}
		
		//stop immediately or need to stop smoothly, either one, need to set the position offset first	
		int offSet = (int)(Mathf.Abs(transform.localPosition.y - originalReelsPosition) / symbolYDistance);
		transform.localPosition += new Vector3(0, offSet * symbolYDistance, 0);
		CopyPartToBeginSection(offSet, currentSlotMachine.Rows() + 1);
		SetAllIconsFromTheQueue(currentSlotMachine.Rows() + slotResultSpacing);

		// Arming this flag sends the next StopSpinningReel call into the early branch above.
		isSetStopSpining = true;
	}

	protected override void ReelCompleteSpinning()
	{
		_isSpinning = false;
		isSetStopSpining = false;
		reelOption.reelSpeed = 0f;
		if (isReelBlur)
		{
			SetReelBlur(false);
		}

		// Immediate stops fill icons from the queue, while smooth automatic stops copy a section
		// of symbolArray instead.
		if (stopReelParams.isImmediately)
		{
			if (useSmoothStop_Immediate)
			{
				//close as any icons you like
				SetIconOnRow(currentSlotMachine.Rows(), symbolArray[currentSlotMachine.Rows() * 2 + slotResultSpacing].Icon);
			}
			SetAllIconsFromTheQueue();
		}
		else if (useSmoothStop_Auto)
		{
			CopyPartToBeginSection(currentSlotMachine.Rows() + slotResultSpacing, symbolArray.Length - currentSlotMachine.Rows() - slotResultSpacing);
		}
		else
		{
			SetAllIconsFromTheQueue();
		}

		// Starting at the overspin offset matches where ReelBounceBack begins, so the reel does
		// not jump.
		transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY, transform.localPosition.z);
		RepositionHighSymbol(repositionSymbolArray, coverFromUp);

		// Stopping any earlier bounce keeps two coroutines from writing localPosition at the same
		// time.
		if(bounceBackCo != null)
			StopCoroutine(bounceBackCo);

		bounceBackCo = ReelBounceBack();
		StartCoroutine(bounceBackCo);
	}    
}
}
