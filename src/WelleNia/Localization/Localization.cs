// Project class (was missing): the current UI language that every UILocalization reads ("En" or "Cn").
namespace WelleNia.Localization
{
    /// <summary>
    /// Holds the language picked in the settings. UILocalization shows englishText for "En" and
    /// chineseText for "Cn"; any other value leaves the content as it is.
    /// </summary>
    public static class Localization
    {
        public static string language = "En";
    }
}
