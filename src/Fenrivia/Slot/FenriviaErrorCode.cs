// Project class (was missing): the error codes the Fenrivia slot reports to its host through GameImpl.OnError.
namespace Fenrivia.Slot
{
    /// <summary>
    /// The codes the data manager reports (OnError): 9200 unfinished game elsewhere, 9201 session
    /// expired, 9204 connection failed or lost, 9299 login failed.
    /// </summary>
    public enum FenriviaErrorCode
    {
        GAME_LOCKED = 9200,
        SESSION_EXPIRED = 9201,
        DISCONNECTED = 9204,
        LOGIN_FAILED = 9299
    }
}
