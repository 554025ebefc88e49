/*
 * Drives the start menu, HUD and pause menu through the simulated engine: each test loads a scene,
 * feeds clicks, slider moves and key presses, steps frames, then checks the labels recorded in
 * GUI.drawn and the engine settings that changed. Click, Slide and Press each act and then step
 * frames, so the effect can be asserted as soon as they return. Each test runs on a new Scene,
 * which resets the engine and points persistent data at its own temp directory, so options saved
 * in one test are not loaded by another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Scene
{
    static void Click(string text)
    {
        GUI.Click(text);
        Engine.Frame();
    }

    /// <summary>
    /// Steps two frames after the slider change, one more than Click, so the new value has been
    /// applied before the caller asserts.
    /// </summary>
    static void Slide(string label, float value)
    {
        GUI.Slide(label, value);
        Engine.Frame();
        Engine.Frame();
    }

    static void Press(string button)
    {
        Input.Press(button);
        Engine.Frame();
    }

    [Fact]
    public void StartMenuShowsASplashAndStartsTheFirstLevelOrQuits()
    {
        Application.LoadLevel("StartMenu");
        Engine.Run(0.1f);
        // Only the first entry is checked for being non-empty; the rest are the title and the
        // button labels, which are drawn in brackets while Click takes the bare text.
        Assert.NotEmpty(GUI.drawn[0]);
        Assert.Equal(new[] { "title", "[Start Game]", "[Exit Game]" }, GUI.drawn.Skip(1));

        Click("Start Game");
        // Index 1 is the first playable level; index 0 is the menu that Quit Game returns to
        // below.
        Assert.Equal(1, Application.loadedLevel);

        // Starting the game left the menu, so it is loaded again to reach the Exit button.
        Application.LoadLevel("StartMenu");
        Engine.Run(0.1f);
        Click("Exit Game");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HudShowsHealthCrosshairNameAndSubtitlesUntilToggled()
    {
        Level1();
        Assert.Equal(new[] { "crosshair", "Health: 100", "Level 1" }, GUI.drawn);

        Level.level.SubtitleText("Hello", 1);
        Engine.Frame();
        // A subtitle is drawn ahead of the other HUD items.
        Assert.Equal("Hello", GUI.drawn[0]);
        GameOptions.options.showSubtitles = false;
        Engine.Frame();
        Assert.DoesNotContain("Hello", GUI.drawn);

        // Ten seconds is enough for the level name to stop showing, leaving only the crosshair and
        // health.
        Engine.Run(10);
        Assert.Equal(new[] { "crosshair", "Health: 100" }, GUI.drawn);
        // ToggleHUD hides every GUI item and disables secCam; a second press brings back the two
        // items and re-enables it.
        Press("ToggleHUD");
        Assert.Empty(GUI.drawn);
        Assert.False(Level.level.secCam.enabled);
        Press("ToggleHUD");
        Assert.Equal(2, GUI.drawn.Count);
        Assert.True(Level.level.secCam.enabled);
    }

    [Fact]
    public void PauseMenuAppliesEachOptionAtOnce()
    {
        Level1();
        Press("Pause");
        // Pausing slows time to 0.0001 rather than stopping it.
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.True(Screen.showCursor);
        Assert.False(Screen.lockCursor);
        Assert.False(Level.level.mouseX.enabled || Level.level.mouseY.enabled);

        // Each of these toggles starts on, so a single click turns it off; the anti-aliasing
        // buttons then go up twice and down once and must settle at 2.
        Click("Show Subtitles");
        Click("Use Vsync");
        Click("Shadows");
        Click("Anisotropic");
        Click("+");
        Click("+");
        Click("-");
        Assert.False(GameOptions.options.showSubtitles);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(LightShadows.None, GameOptions.options.mainLight.shadows);
        Assert.Equal(AnisotropicFiltering.Disable, QualitySettings.anisotropicFiltering);
        Assert.Equal(2, QualitySettings.antiAliasing);

        Slide("Shadow Strength", 0.2f);
        Slide("Shadow Distance", 30);
        Slide("Audio Level", 0.1f);
        Assert.Equal(0.2f, GameOptions.options.mainLight.shadowStrength);
        Assert.Equal(30, QualitySettings.shadowDistance);
        Assert.Equal(0.1f, AudioListener.volume);

        Click("Show Controls");
        // The extra frame lets the controls page replace the pause menu before drawn is read.
        Engine.Frame();
        Assert.Equal(new[] { "controls", "[Back to Pause Menu]" }, GUI.drawn);
        Click("Back to Pause Menu");
        Engine.Frame();
        Assert.Contains("[Return to Game]", GUI.drawn);
    }

    [Fact]
    public void ResumingSavesTheOptionsThatTheNextRunLoads()
    {
        Level1();
        Press("Pause");
        Slide("Audio Level", 0.3f);
        // Resuming restores normal time, locks the cursor and turns mouse look back on.
        Click("Return to Game");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Screen.lockCursor);
        Assert.True(Level.level.mouseX.enabled && Level.level.mouseY.enabled);

        Press("Pause");
        // Restarting reloads the level and clears the pause, yet the 0.3 set before it remains.
        Click("Restart Level");
        Engine.Frame();
        Assert.Equal(0.3f, GameOptions.options.audioLevel);
        Assert.False(Level.level.paused);

        Press("Pause");
        Slide("Audio Level", 0.6f);
        Click("Quit Game");
        Assert.Equal(0, Application.loadedLevel);
        // Loading Level1 after quitting must read 0.6 back from the saved options file.
        Level1();
        Assert.Equal(0.6f, GameOptions.options.audioLevel);
    }
}
