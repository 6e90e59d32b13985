/*
 * Maps numeric error codes to an ErrorType severity through a fixed switch.
 */
namespace OneSDK.Spec
{
    public static class ErrorCode
    {
        public static ErrorType GetSeverity(int code)
        {
            switch (code)
            {
                case 9202:
                case 9203:
                case 2901:
                    return ErrorType.Low;

                case 9200:
                case 9204:
                case -1:
                    return ErrorType.Medium;

                case 2902:
                    return ErrorType.High;

                case 404:
                case 900905:
                    return ErrorType.Fatal;

                // 2900 is the only code that maps to Resolvable.
                case 2900:
                    return ErrorType.Resolvable;

                // Any unlisted code, e.g. 500, is treated as Medium, the same as -1, 9200 and
                // 9204.
                default:
                    return ErrorType.Medium;
            }
        }
    }
}
