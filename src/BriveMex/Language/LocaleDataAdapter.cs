/*
 * Thin read-only view of a LocalizationManager, handed to each listener. Every call reads the
 * manager's state at call time, so one shared adapter stays current across locale changes.
 */
namespace BriveMex.Language
{
    public class LocaleDataAdapter
    {
        private LocalizationManager localeManager;

        public LocaleDataAdapter(LocalizationManager _manager)
        {
            localeManager = _manager;
        }

        public string GetStringByKey(string _key)
        {
            // Builds the array for all locales and picks the current index; a missing key gives an
            // empty string.
            return localeManager.GetLocaleStrings(_key)[localeManager.CurrentLocaleId];
        }

        public int GetLocaleId()
        {
            return localeManager.CurrentLocaleId;
        }

        public string GetLocaleString()
        {
            return localeManager.CurrentLocaleIdString;
        }

        public LocaleType GetLocaleType()
        {
            return localeManager.CurrentLocale;
        }

        public LocalizationManager.FontData GetSuitableFont()
        {
            return localeManager.GetSuitableFont();
        }
    }
}
