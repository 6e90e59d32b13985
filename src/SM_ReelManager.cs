// Project class (was missing): the root wrapper of the reel manager that the older rooms' scenes name (as SM_DropDownReelManager wraps DropDownReelManager).
public class SM_ReelManager : ValbeTia.SlotMachine.ReelManager
{
}
