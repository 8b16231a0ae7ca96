/*
 * Loads a semicolon table of two languages and checks lookups. A | in a value becomes a newline,
 * and a line with one value is dropped, so its key comes back unchanged, as an unknown key does.
 * NextLanguage steps 0 to 1, wraps back to 0 and saves the index.
 */
using UnityEngine;
using Xunit;

public class LanguageTests : World
{
	[Fact]
	public void ReadsTwoLanguagesSkippingBadLinesAndWrapsRound()
	{
		LanguageManager.ReloadLanguageFile(new TextAsset("key;English;Dansk\nHELLO;Hello|there;Hej\nBROKEN;only one\n_LANG;English;Dansk"));
		while (LanguageManager.GetCurrentLanguageIndex() != 0) LanguageManager.NextLanguage();

		Assert.Equal("Hello\nthere", LanguageManager.GetString("HELLO"));
		Assert.Equal("BROKEN", LanguageManager.GetString("BROKEN"));
		Assert.Equal("NO_SUCH_KEY", LanguageManager.GetString("NO_SUCH_KEY"));
		Assert.Equal(1, LanguageManager.NextLanguage());
		Assert.Equal("Hej", LanguageManager.GetString("HELLO"));
		Assert.Equal("Dansk", LanguageManager.GetCurrentLanguageName());
		Assert.Equal(0, LanguageManager.NextLanguage());
		Assert.Equal(0, PlayerPrefs.GetInt("language", -1));
	}
}
