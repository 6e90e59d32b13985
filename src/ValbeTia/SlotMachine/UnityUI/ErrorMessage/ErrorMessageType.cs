/*
 * Names the error popup's button layouts and the error kinds it can report, general ones first and
 * tournament ones last.
 */
namespace ValbeTia.SlotMachine.UnityUI.ErrorMessage
{
    public enum ErrorMessageLayout
    {
        Nothing,
        Confirm,
        YesNo,
    }

    public enum ErrorMessageType
    {
        BadRequest,
        UnAuthorize,
        IntervalServerError,
        InvalidBet,
        InsufficientCoin,
        UnsupportedProtocol,
        ForceExitGame,
        MultipleRequest,
        ConnectionTimeOut,
        UnknwonError,

        /// <summary>
        /// Tournament kinds follow the ten general ones, so their implicit numbers start at 10.
        /// </summary>
        Tournament_Ended,
        Tournament_ExitGame,
        Tournament_OutOfCoin,
        Tournament_SessionExpired,
        Tournament_InsufficientCoin
    }
}
