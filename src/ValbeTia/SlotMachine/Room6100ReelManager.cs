/*
 * Stops one reel of the slot room. It picks the stop sound, eases the reel back from its
 * overshoot, and on the last reel ends spinning and clears the counters. The counters are static,
 * so every reel instance shares them until ResetStats runs.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room6100ReelManager : ReelManagerV3 {
        public static int scatterCounter = 0 ;
        public static int jackpotCounter = 0 ;
        public static int bonusCounter = 0 ;
        public static int wildCounter = 0 ; //Wild combination
        /// <summary>
        /// Starts from the first generic stop clip. If this reel holds code 5, the shared
        /// jackpotCounter rises, and when CheckCanPlaySoundScheme allows, the jackpot clip at
        /// jackpotCounter - 1 is used; the second such reel plays reelJackpotSFX[1].
        /// </summary>
        public override void PlayReelStopSoundScheme( int reelNumber )
		{   
            AudioClip sfx = audioManager.clip.reelStopSfx[ 0 ];


            if ( IsReelContains( 5 ) ) // jp thm
            {
                jackpotCounter++;
                if ( CommonFunction.CheckCanPlaySoundScheme( reelNumber , jackpotCounter , 3, ReelPattern.R5_234) )
                    sfx = audioManager.clip.reelJackpotSFX[ jackpotCounter - 1 ];
            }

            if ( sfx != null )
                audioManager.PlaySfx( sfx , audioManager.asReels[ reelNumber ] );
		}

        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = stopReelParams.isImmediately ? bounceBackTime_Immediate : bounceBackTime_Auto;
            
            float timer = 0 ;
    		// The offset below originalReelsPosition is overSpinDeltaY times (1 - curve), so it
    		// reaches zero where the curve reads 1. The assignment after the loop snaps to the
    		// exact rest position.
    		while( timer < bounceBackTime )
            {   
                transform.localPosition = new Vector3(transform.localPosition.x , 
                                                    originalReelsPosition - reelOption.overSpinDeltaY * ( 1 - bounceBackCurve.Evaluate( timer / bounceBackTime) ),
                                                    transform.localPosition.z );
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            transform.localPosition = new Vector3(transform.localPosition.x , originalReelsPosition , transform.localPosition.z );
            
            DelegateThisReelStop();

            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");

                if(audioManager != null)
                {
                    // With no win, the BGM fade starts after a 2 s delay.
                    if( spinManager.slotdata.totalWin == 0 )
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2 , AudioMixerFadeOutBGM).id;
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut( 1 , 2 );
                }


                spinManager.inSpinning = false;

                ResetStats();
            }
        }
    }
}
