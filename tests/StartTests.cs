/*
 * Checks that a first start with empty prefs shows the language pick only after a short delay.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartOnEmptyPrefsShowsTheLanguagePick()
    {
        Play.Start(Play.Empty(), "wait 0.4");
        Assert.Equal(string.Empty, Play.Show("Languages"));

        // By 0.7 seconds in all, the pick has appeared centred.
        Play.Run("wait 0.3");
        Assert.Contains("Languages (0, 0, 0) anim=Center", Play.Show("Languages"));
    }
}
