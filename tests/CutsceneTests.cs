/*
 * Checks the opening and ending cutscenes by pushing time forward with wait commands, then reading
 * which boxes are active, the overlay alphas and the lines the game prints. Each test starts a
 * fresh game; waiting 4.1 s gets past the logos to the main menu, and Scene jumps straight to a
 * build index from there.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CutsceneTests : Play
{
    [Fact]
    public void OpeningShowsTheBoxesInTurnThenFadesIntoTheTutorial()
    {
        Do("wait 4.1");
        Scene(2);
        Assert.True(Find("Box1").activeSelf);
        // Find can give null or an inactive object, and this pattern turns either case into null.
        Assert.Null(Find("Box2") is GameObject b && b.activeInHierarchy ? b : null);
        Do("wait 1");
        Near(0.5f, Get<Image>("MainMenuOverlay").color.a);
        Do("wait 1.05");
        Assert.False(Find("Box1").activeSelf);
        Assert.True(Find("Box2").activeSelf);
        Do("wait 1");
        Assert.False(Find("Box2").activeSelf);
        Assert.True(Find("Box3").activeSelf);
        Assert.False(Find("TapToContinue").activeSelf);
        Do("wait 1");
        Assert.True(Find("TapToContinue").activeSelf);
        Assert.Equal(0f, Get<Image>("MainMenuOverlay").color.a);
        Do("wait 0.5");
        Near(0.55f, Get<Image>("Overlay").color.a);
        // The last half second prints exactly the music change and then the tutorial load;
        // stripping carriage returns keeps the match independent of line endings.
        Assert.Equal("music BackgroundNature 0.56\nscene 3 Tutorial\n", Do("wait 0.6").Replace("\r", ""));
        Assert.False(MusicManager.instance.GetComponents<AudioSource>()[(int)Music.MainMenu].isPlaying);
    }

    [Fact]
    public void ClicksSkipToTheNextBox()
    {
        // No logo wait is needed here, because loading the cutscene directly and tapping moves on
        // before any timer would.
        Scene(2);
        Tap(0, 0);
        Do("wait 0.02");
        Assert.True(Find("Box2").activeSelf);
        Tap(0, 0);
        Do("wait 0.02");
        Assert.True(Find("Box3").activeSelf);
        Assert.False(Find("TapToContinue").activeSelf);
    }

    [Fact]
    public void EndingWaitsForAClickThenFadesToTheCredits()
    {
        Do("wait 4.1");
        // Joining the loading frame's output with the next frame's lets the check pass whichever
        // of the two prints the music line.
        Assert.Contains("music MainMenu", Scene(13) + Do("wait 0.02"));
        Assert.False(MusicManager.instance.GetComponents<AudioSource>()[(int)Music.BackgroundNature].isPlaying);
        Do("wait 3.9");
        Assert.False(Find("TapToContinue").activeSelf);
        Do("wait 0.2");
        Assert.True(Find("TapToContinue").activeSelf);
        // With no tap, five more seconds load no scene and leave the overlay clear.
        Assert.DoesNotContain("scene", Do("wait 5"));
        Assert.Equal(0f, Get<Image>("BackgroundOverlay").color.a);
        Tap(0, 0);
        Do("wait 1");
        Near(0.5f, Get<Image>("BackgroundOverlay").color.a, 0.05f);
        Assert.Contains("scene 14 Credits", Do("wait 1.1"));
    }
}
