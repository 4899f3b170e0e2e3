/*
 * Checks that the scene loads 11 English strings and that an unknown language still gives English
 * text.
 */
using Xunit;

public class LangTests
{
    [Fact]
    public void SceneLoadsEnglishStringsAndUnknownLanguageFallsBackToEnglish()
    {
        Play.Start();
        Assert.Equal("Wait", Lang.current.Strings["wait"]);
        Assert.Equal(11, Lang.current.Strings.Count);

        Lang.current.setLanguage("lang.xml", "Klingon");
        Assert.Equal("Go!", Lang.current.Strings["go"]);
    }
}
