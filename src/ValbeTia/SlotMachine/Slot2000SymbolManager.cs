/*
 * Skips animation during a big win. On Awake it finds an optional "GrowLight" child and hides it;
 * growLight stays unset when that child is absent.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Slot2000SymbolManager : SymbolManager
    {
        public GameObject growLight;
        public override void Awake()
        {
            base.Awake();
            // transform.Find returns null when no direct child has this name, hence the check.
            var light = transform.Find("GrowLight");
            if(light != null)
            {
                growLight = light.gameObject;
                growLight.SetActive(false);
            }
                
        }
        public override void AnimateIcon()
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            base.AnimateIcon();
        }
    }
}
