// Project class (was missing): severity of a server error code (ErrorCode.GetSeverity, ErrorCodeHandler).
namespace OneSDK.Spec
{
    public enum ErrorType
    {
        Low,
        Medium,
        High,
        Fatal,
        Resolvable
    }
}
