/*
 * Shows or hides a DragonBones tiger animation and forwards win voice-over and claw sound requests
 * to the room audio manager. The manager is looked up in Awake, so it is already set when Start
 * calls Stop to hide the tiger. Play and Stop change the tiger only while its object is active in
 * the hierarchy. The audio methods skip the call whenever the manager or the clip is missing.
 */
using DragonBones;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room6100_ArmatureControl : MonoBehaviour
    {

        public GameObject tigerObj;
        private Room6100AudioManager room6100AudioManager;

        void Awake()
        {
            room6100AudioManager = FindObjectOfType<Room6100AudioManager>();
        }

        void Start()
        {
            // Hides the tiger and rewinds it to frame 1 at startup, so it stays hidden until Play
            // is called.
            Stop();
        }

        public void Play()
        {
            if (tigerObj.activeInHierarchy)
            {
                // Scale 0.3 makes the tiger visible again after Stop shrank it to zero.
                tigerObj.transform.localScale = new Vector3(0.3f, 0.3f, 1);
                tigerObj.GetComponent<UnityArmatureComponent>().animation.GotoAndStopByFrame("animtion0", 1);
                // The rewind to frame 1 puts "animtion0" in a known state first. The animation
                // then plays from 0.01 with a play count of 1, so it runs once.
                tigerObj.GetComponent<UnityArmatureComponent>().animation.GotoAndPlayByTime("animtion0", 0.01f, 1);
            }
        }

        public void Stop()
        {
            if (tigerObj.activeInHierarchy)
            {

                // A zero scale hides the tiger but leaves its object active, so a later Play still
                // passes the activeInHierarchy check.
                tigerObj.transform.localScale = new Vector3(0.0f, 0.0f, 1);
                tigerObj.GetComponent<UnityArmatureComponent>().animation.Stop("animtion0");
                tigerObj.GetComponent<UnityArmatureComponent>().animation.GotoAndStopByFrame("animtion0", 1);
            }
        }

        public void PlayMegaWinVO()
        {
            if (room6100AudioManager != null && room6100AudioManager.megaWinVO != null)
            {
                room6100AudioManager.PlayMegaWinVO();
            }
        }

        public void PlayBigWinVO()
        {
            if (room6100AudioManager != null && room6100AudioManager.bigWinVO != null)
            {
                room6100AudioManager.PlayBigWinVO();
            }
        }

        public void PlayMegaWinClawSfx()
        {
            if (room6100AudioManager != null && room6100AudioManager.megaWinClawAnimSfx != null)
            {
                room6100AudioManager.PlayMegaWinClawAnimSfx();
            }
        }
    }
}
