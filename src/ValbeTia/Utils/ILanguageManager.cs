// Missing own interface (ValbeTia.Utils): a listener of the older language manager, written from its 114 implementers.
namespace ValbeTia.Utils
{
    /// <summary>
    /// Registered with LanguageManager.Register; ChangeLanguage receives the strings of the current
    /// locale each time LanguageManager.Instance.ApplyChanges runs.
    /// </summary>
    public interface ILanguageManager
    {
        void ChangeLanguage(LanguageData data);
    }
}
