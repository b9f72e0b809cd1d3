/*
 * Drives a fresh game through the logos and the main menu, checking the timing of the fades, the
 * cloud's wrap, the quit key, the options screen, the volume sliders, new game and credits. Every
 * game reads and writes its own prefs file, so the volume test can save values, start a second
 * Game on the same file and see them loaded back.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void LogosFadeInThenTheMenuMusicStartsAndTheMainMenuLoads()
    {
        // The space key is not understood at this point, and the game answers with an error line.
        Assert.Equal("unknown command: key space\n", Do("key space").Replace("\r", ""));
        Assert.DoesNotContain("scene 1", Do("wait 1"));
        Near(0.5f, Get<Image>("Logo1").color.a);
        Near(0f, Get<Image>("Logo2").color.a);
        string output = Do("wait 2.9");
        Assert.DoesNotContain("scene 1", output);
        Near(0.95f, Get<Image>("Logo2").color.a);
        // The music volume is the saved slider value times a base of 0.8: 0.7 × 0.8 = 0.56. This
        // load at about 4.1 s is why the other tests open with wait 4.1.
        Assert.Equal("music MainMenu 0.56\nscene 1 MainMenu\n", Do("wait 0.2").Replace("\r", ""));
    }

    [Fact]
    public void MainMenuOverlayClearsCloudWrapsAndEscapeQuits()
    {
        // Half a second into the menu the black overlay is at alpha 0.42, and it is fully clear by
        // 1.1 s.
        Do("wait 4.1", "wait 0.5");
        Near(0.42f, Get<Image>("BlackOverlay").color.a);
        Do("wait 0.6");
        Assert.Equal(0f, Get<Image>("BlackOverlay").color.a);
        float x = Find("Cloud").transform.position.x;
        Assert.InRange(x, 8.5f, 10f);
        Do("wait 3");
        // After three seconds the cloud has gone from near the right edge, 8.5 to 10, to the far
        // left, -10 to -9.
        Assert.InRange(Find("Cloud").transform.position.x, -10f, -9f);
        Assert.Contains("quit", Do("key escape"));
        // Escape sets the game's Quit flag and prints quit; the test process keeps running.
        Assert.True(game.Quit);
    }

    [Fact]
    public void OptionsOpenAndCloseWithTheirSounds()
    {
        Do("wait 4.1");
        Assert.Equal("sfx Move1 0.40\n", Do("button OpenOptions").Replace("\r", ""));
        Assert.True(Find("OptionsScreen").activeSelf);
        Assert.Null(Find("TitleScreen") is GameObject g && g.activeInHierarchy ? g : null);
        Assert.Equal("sfx Move4 0.40\n", Do("button TitleOptions").Replace("\r", ""));
        Assert.True(Find("TitleScreen").activeSelf);
        Assert.False(Find("OptionsScreen").activeSelf);
        // Each sound line carries the SFX volume, here the saved default of 0.40.
        Assert.Equal("sfx Move4 0.40\n", Do("button TestDing").Replace("\r", ""));
    }

    [Fact]
    public void VolumesStartAtTheSavedValuesAndScaleFromTheBaseVolume()
    {
        Do("wait 4.1");
        Assert.Equal(0.4f, Get<Slider>("SFXSlider").value);
        Assert.Equal(0.7f, Get<Slider>("MusicSlider").value);
        Near(0.56f, Get<AudioSource>("MusicManager").volume, 1e-4f);
        // Setting the SFX slider twice to the same value leaves it at 0.5; the music slider at
        // 0.25 gives 0.25 × 0.8 = 0.2.
        Do("slider sfx 0.5", "slider sfx 0.5", "slider music 0.25");
        Near(0.5f, Get<AudioSource>("SFXManager").volume, 1e-4f);
        Near(0.2f, Get<AudioSource>("MusicManager").volume, 1e-4f);
        // The prefs file stores values as plain Key=value text.
        Assert.Contains("SFXVolume=0.5", System.IO.File.ReadAllText(prefs));

        // A new Game on the same file stands for a restart, so the sliders show the values saved
        // above.
        game = new Game(prefs);
        Do("wait 4.1");
        Assert.Equal(0.5f, Get<Slider>("SFXSlider").value);
        Assert.Equal(0.25f, Get<Slider>("MusicSlider").value);
        Near(0.5f, Get<AudioSource>("SFXManager").volume, 1e-4f);
    }

    [Fact]
    public void NewGameFadesToBlackResetsTheTotalAndLoadsTheCutscene()
    {
        // By 1.1 s into the menu the black overlay has cleared.
        Do("wait 4.1", "wait 1.1");
        Prefs.TotalFlowers = 7;
        Assert.Contains("sfx StageComplete4", Do("button NextStage"));
        Do("wait 0.5");
        Near(0.52f, Get<Image>("BlackOverlay").color.a, 0.05f);
        // The total is still 7 while the screen fades, and it only drops to 0 once the cutscene
        // loads.
        Assert.Equal(7, Prefs.TotalFlowers);
        Assert.Contains("scene 2 Cutscene", Do("wait 0.5"));
        Assert.Equal(0, Prefs.TotalFlowers);
    }

    [Fact]
    public void CreditsShowTheTotalAndGoBackToTheMenu()
    {
        Do("wait 4.1");
        Prefs.TotalFlowers = 9;
        string output = Do("button GoToCredits");
        Assert.Contains("sfx Move1", output);
        Assert.Contains("scene 14 Credits", output);
        Do("wait 0.1");
        // With 9 flowers the text stays empty, with 27 it shows the count, and only 28 of 28
        // brings the Reward object.
        Assert.Equal("", Get<Text>("CollectedFlowers").text);
        Assert.Null(Find("Reward"));

        Prefs.TotalFlowers = 27;
        Scene(14);
        Do("wait 0.1");
        Assert.Equal("27/28 Flowers Collected", Get<Text>("CollectedFlowers").text);
        Assert.Null(Find("Reward"));
        Prefs.TotalFlowers = 28;
        Scene(14);
        Do("wait 0.1");
        Assert.NotNull(Find("Reward"));

        // A tap anywhere on the credits plays Move4 and returns to the main menu.
        output = Tap(0, 0);
        Assert.Contains("sfx Move4", output);
        Assert.Contains("scene 1 MainMenu", output);
        Scene(14);
        // Escape quits from the credits as well as from the menu.
        Assert.Contains("quit", Do("key escape"));
    }
}
