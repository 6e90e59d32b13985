// Project class (was missing): the feature pop-ups SlotMachineEvent.DoShowEnterFeaturePopUp opens (1 is free spins, as PopUpManagerV1.FeatureType).
namespace ValbeTia.SlotMachine.UI
{
    public enum FeaturePopupType
    {
        FreeSpin = 1
    }
}
