// Project class (was missing): the status codes of lobby service replies (details.status) that the screens tell apart.
namespace BriveMex
{
    public enum HTTPResCode
    {
        OK = 200,
        INVALID_NAME = 400,
        FOBIDEN = 403,
        UNAVAILABLE = 409
    }
}
