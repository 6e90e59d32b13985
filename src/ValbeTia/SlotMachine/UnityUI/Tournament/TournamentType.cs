namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    /// <summary>
    /// None = 0 is the default, meaning not in a tournament.
    /// </summary>
    public enum TournamentType
    {
        None    = 0,
        Normal  = 1,
        Grand   = 2
    }
}
