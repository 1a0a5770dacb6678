/*
 * Plays the main menu and the story scene through the World and Engine test calls, using
 * time-based waits to check animations. World.Start boots a scene, and Engine.Frame or Engine.Wait
 * move time forward. World.Command sends clicks, and objects are then checked by name through
 * their active state, transforms, TMP text and the fader material. Each test starts its own world,
 * and the menu test restarts once to reach Exit.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuStoryTests
{
    /// <summary>
    /// Includes inactive objects so that hidden panels can be checked. First throws if no name
    /// matches, and with duplicate names the unsorted search decides which one is returned.
    /// </summary>
    private static GameObject Named(string name) => Object.FindObjectsByType<Transform>(FindObjectsInactive.Include, FindObjectsSortMode.None).First(t => t.name == name).gameObject;
    /// <summary>
    /// Sends the event straight to the object with no raycast, so hover, press and release can each
    /// be tested on their own.
    /// </summary>
    private static void Pointer<T>(string name, ExecuteEvents.EventFunction<T> e) where T : IEventSystemHandler =>
        ExecuteEvents.Execute(Named(name), new PointerEventData(EventSystem.current), e);
    private static string Text(string name) => Named(name).GetComponent<TMP_Text>().text;

    [Fact]
    public void J19_MenuPanelsSlideAndButtonsAnimateBeforeTheirActions()
    {
        World.Start(1);
        Engine.Frame();
        World.Command("click AboutButton");
        Engine.Wait(0.2f);
        Assert.True(Named("About").activeSelf && !Named("Main").activeSelf);
        World.Command("click Back");
        Assert.True(!Named("About").activeSelf && Named("Main").activeSelf);
        var panel = (RectTransform)Named("ControlsPanel").transform;
        // Before Controls is opened, the panel sits off-screen at -940 and the key icons have zero
        // scale.
        Assert.Equal(-940f, panel.anchoredPosition.y);
        Assert.Equal(Vector3.zero, Named("MoveKeys").transform.localScale);
        World.Command("click Controls");
        Engine.Wait(0.38f);
        // The wide range allows for an eased or overshooting slide. The scale comparison shows
        // that MoveKeys starts animating before UseKeys.
        Assert.InRange(panel.anchoredPosition.y, -500f, 50f);
        Assert.True(Named("MoveKeys").transform.localScale.x > Named("UseKeys").transform.localScale.x);
        Engine.Wait(0.6f);
        Assert.Equal(0f, panel.anchoredPosition.y, 1);
        Assert.Equal(1f, Named("UseKeys").transform.localScale.x, 2);
        // The first Close leaves the panel open. Only the second Close, below, slides it back to
        // -940.
        World.Command("click Close");
        Engine.Wait(1f);
        Assert.Equal(0f, panel.anchoredPosition.y, 1);
        World.Command("click Close");
        Engine.Wait(1f);
        Assert.Equal(-940f, panel.anchoredPosition.y, 1);
        var play = Named("Play").transform;
        Pointer("Play", ExecuteEvents.pointerEnterHandler);
        Engine.Wait(0.25f);
        Assert.Equal(1.1f, play.localScale.x, 2);
        Pointer("Play", ExecuteEvents.pointerDownHandler);
        Engine.Wait(0.15f);
        Assert.Equal(0.9f, play.localScale.x, 2);
        Pointer("Play", ExecuteEvents.pointerExitHandler);
        Pointer("Play", ExecuteEvents.pointerUpHandler);
        Engine.Wait(0.3f);
        Assert.Equal(1f, play.localScale.x, 2);
        Assert.Null(Object.FindFirstObjectByType<Fader>());
        // No Fader exists straight after the click. It appears after the press animation, so the
        // action waits for the button effect.
        World.Command("click Play");
        Assert.Null(Object.FindFirstObjectByType<Fader>());
        Engine.Wait(0.15f);
        var fade = (Material)Build.Get(Object.FindFirstObjectByType<Fader>(), "mat");
        // Steps at most 120 frames until the fade value reaches 1. The scene switch happens about
        // 0.1 s later.
        for (int f = 0; f < 120 && fade.GetFloat("_FadeCof") < 1f; f++) Engine.Frame();
        Assert.Equal(new[] { "MainMenuScene" }, Engine.LoadedSceneNames);
        Engine.Wait(0.1f);
        Assert.Equal(new[] { "StoryScene" }, Engine.LoadedSceneNames);
        World.Start(1);
        Engine.Frame();
        World.Command("click Exit");
        Engine.Wait(0.2f);
        Assert.True(World.Quit);
    }

    [Fact]
    public void J20_StoryTypesEachLineSkipsFinishTheLineThenAdvanceAndTheNextSceneLoads()
    {
        World.Start(1, "StoryScene");
        Engine.Frame();
        Assert.True(Named("Opening").activeSelf);
        // The first Skip closes the opening panel, and typing of the first line begins.
        World.Command("click Skip");
        Engine.Wait(0.1f);
        Assert.False(Named("Opening").activeSelf);
        Assert.Equal("Guide", Text("Speaker"));
        // The line types in over time: 1 to 10 characters after 0.1 s, and more after the next
        // wait.
        int typed = Text("Line").Length;
        Assert.InRange(typed, 1, 10);
        Engine.Wait(0.1f);
        Assert.True(Text("Line").Length > typed);
        // A Skip during typing shows the whole line at once. A Skip on a finished line moves on to
        // the next line, which starts typing again.
        World.Command("click Skip");
        Assert.Equal("The dungeon shifts its rooms every night.", Text("Line"));
        Engine.Frame();
        Assert.StartsWith("The dungeon", Text("Line"));
        World.Command("click Skip");
        Engine.Wait(0.1f);
        Assert.StartsWith("Bre", Text("Line"));
        Engine.Wait(2f);
        World.Command("click Skip");
        Engine.Wait(0.1f);
        Assert.Equal("You", Text("Speaker"));
        Engine.Wait(1f);
        World.Command("click Skip");
        Engine.Wait(0.1f);
        // After the last line, one Skip does not yet show Closing. A second Skip is needed.
        Assert.False(Named("Closing").activeSelf);
        World.Command("click Skip");
        Engine.Wait(0.1f);
        Assert.True(Named("Closing").activeSelf);
        // Closing leads to GameOperationScene with the fade fully at 1.
        Engine.Wait(1.1f);
        Assert.Contains("GameOperationScene", Engine.LoadedSceneNames);
        Assert.Equal(1f, ((Material)Build.Get(Object.FindFirstObjectByType<Fader>(), "mat")).GetFloat("_FadeCof"));
    }
}
