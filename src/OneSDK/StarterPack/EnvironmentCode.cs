// Project enum (was missing, written from its caller BranoNex GameImpl): the environment code a host passes to IGame.OnInitialize (same numbers as the other fish GameImpls test: 1 UAT, 2 PROD).
namespace OneSDK.StarterPack
{
    public enum EnvironmentCode
    {
        UAT = 1,
        PROD = 2
    }
}
