using System.Globalization;

/// <summary>
/// The game's language: Russian where the system's UI language is Russian, else English.
/// </summary>
public static class LocalManager
{
    public static bool Ru => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru";

    public static string Choose(string english, string russian)
    {
        return Ru ? russian : english;
    }
}
