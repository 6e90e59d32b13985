// Missing own interface: a listener of the older language manager, written from its implementers. It stands in the
// global namespace: several implementers (Room3200JackpotWinAnimation, AgreementPage, the line managers) name it with
// no `using ValbeTia.Utils`.

/// <summary>
/// Registered with LanguageManager.Register; ChangeLanguage receives the strings of the current
/// locale each time LanguageManager.Instance.ApplyChanges runs.
/// </summary>
public interface ILanguageManager
{
    void ChangeLanguage(ValbeTia.Utils.LanguageData data);
}
