// Missing own type (BriveMex.Tournament): the loading screen TournamentController asks PopupManager for.
namespace BriveMex.Tournament
{
    /// <summary>
    /// Which loading screen a tournament asks PopupManager.ShowLoading for, passed as its int.
    /// PopupManager's present ShowLoading(int) reads the value as its number of loading steps, so
    /// the tournament animation is the one-step default.
    /// </summary>
    public enum LoadingIcon
    {
        Default = 0,
        TournamentAnimated = 1
    }
}
