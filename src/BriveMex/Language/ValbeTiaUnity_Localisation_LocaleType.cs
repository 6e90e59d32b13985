/*
 * Lists the four locale codes and a locale-change callback contract.
 */
namespace BriveMex.Language
{
    public enum LocaleType{
        EN,
        CN,
        VN,
        TH
    }

    public interface ILocaleUpdated
    {
        void OnLocaleUpdated(LocaleDataAdapter _localeData);
    }
}
