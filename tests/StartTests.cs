/*
 * Follows the first seconds of a run that starts from a lone GameOperationScene. The start room is
 * added on the next frame with the map overlay visible, and the overlay hides before an intro
 * timeline plays on its own camera while movement input is held back. The screen then fades in,
 * and once the timeline pauses, the main camera and movement return with full health shown.
 * FadeCoefficient reads _FadeCof from the Fader's material, which goes from 1 to -1.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    private static float FadeCoefficient() => ((Material)Build.Get(Object.FindFirstObjectByType<Fader>(), "mat")).GetFloat("_FadeCof");

    [Fact]
    public void J1_RunStartsWithMapOverlayFadeIntroThenControl()
    {
        World.Start(1, "GameOperationScene");
        Assert.Equal(new[] { "GameOperationScene" }, Engine.LoadedSceneNames);
        Assert.Equal(1f, FadeCoefficient());
        Vector2? moved = null;
        // moved records the last move vector and stays null while input is held back.
        ServiceLocator.Instance.GetService<InputController>().OnMove += v => moved = v;

        Engine.Frame();
        Assert.Contains("StartRoom", Engine.LoadedSceneNames);
        var overlay = (GridLayoutGroup)Build.Get(Object.FindFirstObjectByType<LocationLoader>(), "face");
        Assert.True(overlay.gameObject.activeInHierarchy);

        Engine.Wait(1.6f);
        Assert.False(overlay.gameObject.activeInHierarchy);
        var director = Object.FindFirstObjectByType<PlayableDirector>();
        Assert.Equal(PlayState.Playing, director.state);
        Assert.Equal("IntroCamera", Camera.main.name);
        InputSystem.SetButton("<Keyboard>/w", true);
        Assert.Null(moved);
        InputSystem.SetButton("<Keyboard>/w", false);

        Engine.Wait(1.2f);
        // About 2.8 s after the first frame, the fade has reached -1.
        Assert.Equal(-1f, FadeCoefficient());
        Engine.Wait(2f);
        // The director ends paused, not stopped, once control is handed over.
        Assert.Equal(PlayState.Paused, director.state);
        Assert.Equal("Main Camera", Camera.main.name);
        InputSystem.SetButton("<Keyboard>/w", true);
        Assert.Equal(Vector2.up, moved);
        Assert.Equal("100/100", Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None).Single(t => t.name == "Health").text);
        Assert.Empty(Engine.Errors);
    }
}
