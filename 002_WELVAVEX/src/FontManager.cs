/// <summary>
/// Chooses the UI fonts for the game language. Fonts are not drawn here, so only the chosen
/// language is kept.
/// </summary>
public static class FontManager
{
	public static LANGUAGE_TYPE enFontLanguage = LANGUAGE_TYPE.KOR;

	public static void SetFontsByLanguage(LANGUAGE_TYPE enLanguage)
	{
		enFontLanguage = enLanguage;
	}
}
