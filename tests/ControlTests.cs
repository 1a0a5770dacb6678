/*
 * Checks movement and view control by input over simulated time: walking and running speed, a
 * crouch that cannot stand up under a ceiling, jump height with and without DoubleJump, look input
 * that wraps yaw and clamps pitch, and the camera tilt while walking. Look input converts at 10
 * units per degree, so look 1800 0 turns the view by 180°.
 */
using UnityEngine;
using Xunit;

public class ControlTests
{
    [Fact]
    public void J3_WalkForwardAtSpeedAndRunFaster()
    {
        var player = Play.StartRun();
        var start = player.transform.position;
        float walked = Play.WalkSecond(player, "w");
        Assert.InRange(walked, 4f, 6f);
        Assert.True(player.transform.position.z - start.z > 4f);
        World.Command("look 1800 0");
        // Running with Shift must cover more than a unit further in the second than walking does.
        Assert.True(Play.WalkSecond(player, "shift", "w") > walked + 1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J3_CrouchLowersCapsuleAndEyesAndStandingWaitsUnderACeiling()
    {
        var player = Play.StartRun();
        var cc = player.GetComponent<CharacterController>();
        var eyes = player.PlayerCtrl.CamController.Cam;
        Play.Key("ctrl", true);
        Engine.Wait(0.5f);
        // Crouched, the capsule is 1 tall and the eyes sit below 0.2. With a box 0.5 above the
        // player it stays crouched after Ctrl is released, and only once the box is gone does it
        // stand to 2 with the eyes at 0.6.
        Assert.Equal(1f, cc.height, 3);
        Assert.True(eyes.localPosition.y < 0.2f);
        var ceiling = new GameObject("Ceiling");
        ceiling.transform.position = player.transform.position + Vector3.up * 0.5f;
        ceiling.AddComponent<BoxCollider>().size = new Vector3(3, 0.2f, 3);
        Play.Key("ctrl", false);
        Engine.Wait(0.5f);
        Assert.Equal(1f, cc.height, 3);
        Object.Destroy(ceiling);
        Engine.Wait(0.5f);
        Assert.Equal(2f, cc.height, 3);
        Assert.Equal(0.6f, eyes.localPosition.y, 3);
    }

    /// <summary>
    /// Presses space the given number of times, holding it 0.1 s each time with 15 frames between
    /// presses, then lets 120 frames pass to land. It returns the highest y seen on any frame.
    /// </summary>
    private static float HighestOfJumps(Player player, int presses)
    {
        float top = player.transform.position.y;
        for (int i = 0; i < presses; i++)
        {
            Play.Hold("space", 0.1f);
            for (int f = 0; f < 15; f++) { Engine.Frame(); top = System.MathF.Max(top, player.transform.position.y); }
        }
        for (int f = 0; f < 120; f++) { Engine.Frame(); top = System.MathF.Max(top, player.transform.position.y); }
        return top;
    }

    [Fact]
    public void J3_JumpLandsAgainAndASecondJumpNeedsDoubleJump()
    {
        var player = Play.StartRun();
        float floor = player.transform.position.y;
        float single = HighestOfJumps(player, 1);
        Assert.True(single > floor + 0.8f);
        Assert.Equal(floor, player.transform.position.y, 2);
        // Without DoubleJump, a second press in the air adds nothing. With it, the peak rises by
        // more than 0.3.
        Assert.True(HighestOfJumps(player, 2) < single + 0.05f);
        player.PlayerChar.EffectListController.AddEffect(World.Assets.DoubleJump);
        Assert.True(HighestOfJumps(player, 2) > single + 0.3f);
        Assert.Equal(floor, player.transform.position.y, 2);
        // After the controller is reloaded with a freshly created PlayerConfig, a jump still ends
        // on the floor within 3 s.
        player.GetComponent<PlayerController>().LoadData(ScriptableObject.CreateInstance<PlayerConfig>());
        Play.Hold("space", 0.1f);
        Engine.Wait(3f);
        Assert.Equal(floor, player.transform.position.y, 2);
    }

    [Fact]
    public void J4_LookTurnsViewWrapsYawClampsPitchAndWalkFollows()
    {
        var player = Play.StartRun();
        var view = player.PlayerCtrl.CamController.Cam;
        // −900 units turns the yaw by −90°, which wraps to 270. Adding 1800 gives 450, which wraps
        // to 90, and W then walks along +x.
        World.Command("look -900 0");
        Assert.Equal(270f, view.localEulerAngles.y, 1);
        World.Command("look 1800 0");
        Assert.Equal(90f, view.localEulerAngles.y, 1);
        var start = player.transform.position;
        Play.WalkSecond(player, "w");
        Assert.True(player.transform.position.x - start.x > 4f);
        // 2000 units would pitch 200° upward, but the pitch stops at −80, shown as 280. −4000
        // stops at 80 downward.
        World.Command("look 0 2000");
        Assert.Equal(280f, view.localEulerAngles.x, 1);
        World.Command("look 0 -4000");
        Assert.Equal(80f, view.localEulerAngles.x, 1);
    }

    [Fact]
    public void J4_CameraTiltsWhileWalkingAndReturnsWhenStill()
    {
        var player = Play.StartRun();
        var cam = player.PlayerCamera.transform;
        // Walking tilts the camera by more than 2°. 1.5 s after stopping, it is back within 0.1°
        // of level.
        Play.Key("w", true);
        Engine.Wait(0.5f);
        Assert.True(Quaternion.Angle(cam.localRotation, Quaternion.identity) > 2f);
        Play.Key("w", false);
        Engine.Wait(1.5f);
        Assert.True(Quaternion.Angle(cam.localRotation, Quaternion.identity) < 0.1f);
    }
}
