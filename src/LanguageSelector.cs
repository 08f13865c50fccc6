using GILES;

/// <summary>
/// The selected language: 0 Hungarian, 1 English.
/// </summary>
public class LanguageSelector : pb_MonoBehaviourSingleton<LanguageSelector>
{
    public static LanguageSelector Instance
    {
        get { return instance; }
    }

    public int selectedLang;
}
