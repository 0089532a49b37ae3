using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : Scene
{
    static string Active => SceneManager.GetActiveScene().name;

    [Fact]
    public void J16_TeleportersLoaderAndCreditsChangeTheScene()
    {
        Add<MainMenuTeleporter>().TeleportToScene("Cave");
        Engine.Frame();
        Assert.Equal("Cave", Active);
        Set(Add<TeleportScene>(), "sceneName", "Main Menu").Load();
        Engine.Frame();
        Assert.Equal("Main Menu", Active);

        // Only listed addresses load, so "Nowhere" below fails and leaves the scene as it was.
        Engine.addresses.Add("Level 2");
        Set(Add<SceneLoader>(), "sceneAddress", "Level 2").LoadScene();
        // Two frames: the scene is only active after the frame that starts the load.
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("Level 2", Active);
        Assert.Contains("Scene loaded successfully!", Engine.log);
        Set(Add<SceneLoader>(), "sceneAddress", "Nowhere").LoadScene();
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("Level 2", Active);
        Assert.Equal("Error: Failed to load scene.", Engine.log.Last());

        Set(Add<EndCredits>(), "endPos", new Vector3(0, 10, 0));
        // The credits end between 1.9 and 2.1 seconds.
        Engine.Run(1.9f);
        Assert.Equal("Level 2", Active);
        Engine.Run(0.2f);
        Assert.Equal("Main Menu", Active);
    }

    [Fact]
    public void J16_LoadingTipsAndHoldToSkip()
    {
        LoadingTooltips Tips(TeleportScene teleport)
        {
            var tips = Set(Add<LoadingTooltips>(), "tooltipText", Text());
            // minTime and maxTime are both 1, so a new tip comes every second.
            Set(Set(Set(tips, "tooltips", new List<string> { "Mine rocks" }), "minTime", 1f), "maxTime", 1f);
            return Set(tips, "teleport", teleport);
        }
        var cycling = (TMP_Text)Get(Tips(null), "tooltipText");
        Engine.Frame(0.1f);
        Assert.Equal("Mine rocks", cycling.text);
        cycling.text = "";
        // At 1.0 seconds the cleared text is still blank; the next tip shows by 1.1.
        Engine.Run(0.9f, 0.1f);
        Assert.Equal("", cycling.text);
        Engine.Run(0.1f, 0.1f);
        Assert.Equal("Mine rocks", cycling.text);

        Tips(Set(Add<TeleportScene>(), "sceneName", "Cave"));
        // This loader switches scene between 0.2 and 0.4 seconds.
        Engine.Run(0.2f, 0.1f);
        Assert.Equal("", Active);
        Engine.Run(0.2f, 0.1f);
        Assert.Equal("Cave", Active);

        Slider Bar()
        {
            var bar = Add<Slider>();
            bar.gameObject.SetActive(false);
            return bar;
        }
        var (skipBar, tutorialBar) = (Bar(), Bar());
        // With holdTime 1, half a second of holding fills the bar to 0.5.
        Set(Set(Set(Add<SkipScene>(), "countdownSlider", skipBar), "holdTime", 1f), "targetSceneName", "Main Menu");
        Set(Add<TutorialScript>(), "countdownSlider", tutorialBar);
        Engine.held.Add(KeyCode.Mouse1);
        Engine.Run(0.5f, 0.25f);
        Assert.True(skipBar.gameObject.activeSelf && tutorialBar.gameObject.activeSelf);
        Assert.Equal((0.5f, 0.5f), (skipBar.value, tutorialBar.value));
        Engine.held.Clear();
        Engine.Frame(0.25f);
        // Letting go hides both bars and empties them.
        Assert.False(skipBar.gameObject.activeSelf || tutorialBar.gameObject.activeSelf);
        Assert.Equal((0f, 0f), (skipBar.value, tutorialBar.value));
        Engine.held.Add(KeyCode.Mouse1);
        Engine.Run(0.75f, 0.25f);
        Assert.Equal("Cave", Active);
        Engine.Frame(0.25f);
        // The skip lands on a full second of holding. The "Cave" seen just before comes from the
        // teleport above.
        Assert.Equal("Main Menu", Active);
    }

    [Fact]
    public void J17_HudCountersAndEffects()
    {
        var fps = Add<FPSCounter>();
        fps.fpsText = Text();
        Add<FPSCounter>();
        var bounce = Set(Set(Set(Add<Bounce>(), "minScale", 1f), "maxScale", 2f), "speed", 1f).transform;
        var fade = Add<TextMeshProUGUI>();
        Set(fade.gameObject.AddComponent<TextFade>(), "delayBeforeFade", 1f);
        var count = Set(Add<Trailer_Rock_Increase>(), "rockText", Text());
        var hidden = new GameObject("Hidden");
        hidden.SetActive(false);
        var enabler = Set(Add<AwakeEnabler>(), "objsToEnable", new List<GameObject> { hidden });
        Engine.Frame(0.05f);
        Assert.True(hidden.activeSelf);
        // The enabler removes its own object once it has enabled the list.
        Assert.False(enabler.gameObject);
        count.IncreaseRockNum();
        var rockText = (TMP_Text)Get(count, "rockText");
        Assert.Equal("1", rockText.text);

        var scales = new List<float>();
        for (int i = 0; i < 40; i++)
        {
            Engine.Frame(0.05f);
            scales.Add(bounce.localScale.x);
            if (i == 9) Assert.Equal("2", rockText.text);
            // With delayBeforeFade 1, the text is still opaque at 0.9 seconds.
            if (i == 17) Assert.Equal(1f, fade.color.a);
        }
        Assert.Equal("3", rockText.text);
        Assert.Equal(0.577f, scales.Min(), 2);
        // The extremes keep the 2 : 1 ratio of maxScale to minScale: 1.155 / 0.577 = 2.
        Assert.Equal(1.155f, scales.Max(), 2);
        Assert.Equal(0f, fade.color.a);
        Engine.Run(1f);
        Assert.Equal("FPS: 60", fps.fpsText.text);
        // Only one GUI label is drawn, though two counters run.
        Assert.Equal(new[] { "FPS: 60" }, Engine.gui);
    }
}
