/*
 * Jobs 8, 9, 10 and 16: riding (PlayerController, PlayerModelHandler), slide tricks into the HUD,
 * the crash and its ragdoll, and the two tutorials.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Keys are held for counted frames, so turn angles and speeds in these tests follow from frame
/// counts, as the spin test's comment works out.
/// </summary>
public class RiderTests
{
    private const KeyCode CTRL = KeyCode.LeftControl;
    private const KeyCode RIGHT = KeyCode.RightArrow;

    // Level n after its first frame; the rider.
    private static PlayerController ride(int pLevel)
    {
        Play.Start(pLevel);
        // The extra frame moves the rider from Locked to Ground, as the first test checks.
        Play.Frames(1);
        return GameObject.FindWithTag("Player").GetComponent<PlayerController>();
    }

    private static float hipsY()
    {
        // The hips' local height marks the pose: 0.4965744 when upright, lower while pushing.
        return GameObject.Find("Male_Hips").transform.localPosition.y;
    }

    [Fact]
    public void RiderStartsLockedThenSteersPushesAndPosesOnTheGround()
    {
        Play.Start(1);
        // Right after Play.Start, before the first frame of the level, the rider is still Locked.
        Assert.Equal(PlayerState.Locked, GameObject.FindWithTag("Player").GetComponent<PlayerController>().State);
        PlayerController p = ride(1);
        Assert.Equal(PlayerState.Ground, p.State);
        Assert.Equal(0.4965744f, hipsY(), 4);

        Play.Hold(36, RIGHT);
        // Thirty-six frames of Right turn the board fully toward +x.
        Assert.Equal(1f, p.BordDirection.x, 2);
        Play.Hold(60, KeyCode.Space);
        Assert.Equal(0.4592679f, hipsY(), 4);
        // Sixty frames of Space hold the push pose (hips at 0.4592679) and bring the speed along x
        // to 8.
        Assert.Equal(8f, p.Velocity.x, 1);
        Play.Frames(1);
        // One frame after Space is released the hips are back at the upright height.
        Assert.Equal(0.4965744f, hipsY(), 4);
        Play.NoExceptions();
    }

    [Fact]
    public void GripTakesTheSidewaysVelocityCtrlSlideKeepsItAndDownBrakesToAStop()
    {
        PlayerController p = ride(1);
        p.rigidbody.velocity = new Vector3(3f, 0f, 6.1f);
        Play.Hold(1, CTRL);
        // The velocity is set directly with a sideways part of 3. While Ctrl slides, that part is
        // kept.
        Assert.Equal(3f, p.Velocity.x, 2);
        Play.Frames(1);
        // On the next frame without Ctrl, grip removes the sideways 3 and keeps the forward 6.1.
        Assert.Equal(0f, p.Velocity.x, 2);
        Assert.Equal(6.1f, p.Velocity.z, 2);
        // Forty frames of Down brake the forward speed to zero, within three decimals.
        Play.Hold(40, KeyCode.DownArrow);
        Assert.Equal(0f, p.Velocity.z, 3);
    }

    [Fact]
    public void InTheAirUpFlipsTheBoardAndOnlyReleasedArrowsBringItUpright()
    {
        PlayerController p = ride(1);
        // Raised 40 units, the rider loses the ground and is in TakeOff after one frame.
        p.transform.position = new Vector3(0f, 40f, 0f);
        Play.Frames(1);
        Assert.Equal(PlayerState.TakeOff, p.State);
        Play.Hold(30, KeyCode.UpArrow);
        Assert.Equal(PlayerState.Air, p.State);
        // Holding Up turns the board onto its side (up vector y near 0). Holding Left does not
        // right it.
        Assert.Equal(0f, p.BordUpVector.y, 2);
        Play.Hold(30, KeyCode.LeftArrow);
        Assert.Equal(0f, p.BordUpVector.y, 2);
        Play.Frames(80);
        // Eighty frames with no arrows bring the board upright.
        Assert.Equal(1f, p.BordUpVector.y, 3);

        p.SetState(PlayerState.LevelEnd);
        Play.Frames(1);
        // A LevelEnd state set by hand is not overwritten by the air handling on the next frame.
        Assert.Equal(PlayerState.LevelEnd, p.State);
    }

    [Fact]
    public void CtrlSpinOver180ShowsTheSlideAndCountsTheScoreUpInTheHud()
    {
        ride(1);
        Assert.NotNull(Play.Drawn("Label", "DROP IN!"));
        // Eighty frames at 150 degrees a second make 200 degrees, past 180.
        Play.Hold(80, CTRL, RIGHT);
        Play.Frames(1);
        Assert.NotNull(Play.Drawn("Label", "180 Slide"));
        string shown = Play.Drawn("Label", "SCORE: ").Text;
        Assert.NotEqual("SCORE: 0", shown);
        Assert.NotEqual("SCORE: 500", shown);
        // The score drawn right after the slide is between 0 and 500 and reaches 500 within 2 s,
        // so it counts up over frames.
        Assert.True(Play.Until(() => Play.Drawn("Label", "SCORE: 500") != null, 2));
    }

    [Fact]
    public void SpinCutByReversalOrTakeOffScoresWhatItGatheredButNothingBelow95Degrees()
    {
        PlayerController p = ride(1);
        // 150 degrees a second: 37 frames are 92.5 degrees, 48 are 120 (score 300), 162 are 405.
        Play.Hold(37, CTRL, RIGHT);
        Play.Frames(20);
        // The 92.5-degree spin stays under 95, so the HUD still shows DROP IN! with no trick.
        Assert.NotNull(Play.Drawn("Label", "DROP IN!"));

        Play.Hold(48, CTRL, RIGHT);
        // One frame of Ctrl with Left reverses the spin and ends it at 120 degrees. That scores
        // 300 under the 180 Slide label.
        Play.Hold(1, CTRL, KeyCode.LeftArrow);
        Assert.True(Play.Until(() => Play.Drawn("Label", "SCORE: 300") != null, 2));
        Assert.NotNull(Play.Drawn("Label", "180 Slide"));

        // Keys pressed without KeyUp stay held. The spin runs through the lift, 160 plus 2 frames,
        // which is 405 degrees when the take-off cuts it.
        Engine.KeyDown(CTRL);
        Engine.KeyDown(RIGHT);
        Play.Frames(160);
        p.transform.position += Vector3.up * 5f;
        Play.Frames(2);
        Assert.NotNull(Play.Drawn("Label", "360 Slide"));
        // The total shown, 1306, is reached within 2 s.
        Assert.True(Play.Until(() => Play.Drawn("Label", "SCORE: 1306") != null, 2));
    }

    [Fact]
    public void RidingIntoTheDeadlyBlockLeavesARagdollPosedAndMovingLikeTheRider()
    {
        PlayerController p = ride(1);
        // GetComponentsInChildren includes the model's own transform at index 0, which is why the
        // bone loop below starts at 1.
        Transform[] bones = p.PlayerModel.GetComponentsInChildren<Transform>();
        Vector3[] offsets = new Vector3[bones.Length];
        Vector3 last = Vector3.zero;
        Play.Hold(36, RIGHT);
        Engine.KeyDown(KeyCode.Space);
        // The pose and velocity the crash frame starts from, taken before each frame.
        Assert.True(Play.Until(() =>
        {
            // Once the rider is destroyed the check on p fails, so the offsets and velocity kept
            // are from the frame before the dead copy appeared.
            for (int i = 0; p && i < bones.Length; i++)
            {
                offsets[i] = bones[i].position - p.Position;
                last = p.Velocity;
            }
            return GameObject.FindWithTag("DeadPlayer") != null;
        }, 5));

        GameObject dead = GameObject.FindWithTag("DeadPlayer");
        Assert.Null(GameObject.FindWithTag("Player"));
        for (int i = 1; i < bones.Length; i++)
        {
            // With the rider gone, a lookup by a bone's name finds the ragdoll's bone. Its offset
            // from the dead root must match the rider's within 1e-4.
            Vector3 offset = GameObject.Find(bones[i].name).transform.position - dead.transform.position;
            Assert.True(Vector3.Distance(offsets[i], offset) < 1e-4f, bones[i].name);
        }
        // The rider was moving along +x when it crashed, so the matching velocities below are not
        // trivially zero.
        Assert.True(last.x > 1f);
        foreach (Rigidbody r in dead.GetComponentsInChildren<Rigidbody>())
        {
            // Every ragdoll body starts with exactly the rider's last velocity.
            Assert.Equal(last, r.velocity);
        }
        Assert.True(Play.Logged("Ba_da_dum"));
        // The next frame the block stops the head, which started moving with the rider: a burst.
        Play.Frames(1);
        Assert.NotNull(GameObject.Find("DeathStarExplosion(Clone)"));
        // CameraWind took the dead hips (with no body it stops and destroys the camera).
        Play.Frames(30);
        // The main camera's audio still plays 30 frames later.
        Assert.True(Camera.main.audio.isPlaying);
        Play.NoExceptions();
    }

    [Fact]
    public void ReporterTriggerKillsTheRiderButNothingKillsItAfterTheLevelEnd()
    {
        PlayerController p = ride(1);
        // A 4 × 2 × 1 trigger box 3 units ahead, carrying the reporter, lies in the path of a
        // rider sent forward at 5.
        GameObject zone = Scenes.Box("Reporter", new Vector3(0f, 1f, 3f), new Vector3(4f, 2f, 1f));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<PlayerCollisonReporter>();
        p.rigidbody.velocity = new Vector3(0f, 0f, 5f);
        Assert.True(Play.Until(() => GameObject.FindWithTag("DeadPlayer") != null, 5));

        // Play.Start resets the engine, so the reporter box from above no longer exists.
        p = ride(1);
        // Starting at z 57 and moving forward at 10, the rider reaches the level end.
        p.transform.position = new Vector3(0f, 0.6f, 57f);
        p.rigidbody.velocity = new Vector3(0f, 0f, 10f);
        Assert.True(Play.Until(() => p.State == PlayerState.LevelEnd, 5));
        // The rider is placed at x 8, the side where the deadly-block test's rider crashed. Three
        // frames later it is still alive.
        p.transform.position = new Vector3(8f, 1f, 0f);
        Play.Frames(3);
        Assert.NotNull(GameObject.FindWithTag("Player"));
        Assert.Null(GameObject.FindWithTag("DeadPlayer"));
        Play.NoExceptions();
    }

    [Fact]
    public void SpeedTutorialStopsTimeUntilContinueThenFadesAndSaysSlowAbove15()
    {
        PlayerController p = ride(11);
        Assert.NotNull(Play.Drawn("Label", "Speed Control"));
        // The tutorial stops time and turns off the rider's gravity.
        Assert.True(Time.timeScale < 1e-6f);
        Assert.False(p.rigidbody.useGravity);
        p.rigidbody.velocity = new Vector3(0f, 0f, 16f);
        Play.Frames(10);
        // With time stopped, a velocity of 16 moves the rider nowhere in ten frames, yet 16 is
        // over 15, so SLOW! shows.
        Assert.Equal(0f, p.Position.z, 3);
        Assert.NotNull(Play.Drawn("Label", "SLOW!"));

        Play.Click("Continue");
        Play.Frames(5);
        GUIRecord fading = Play.Drawn("Button", "Continue");
        // Five frames after Continue, the button is fading and disabled, and time is still
        // stopped.
        Assert.True(fading.Color.a < 1f && !fading.Enabled && Time.timeScale < 1e-6f);
        Play.Frames(10);
        Assert.Null(GameObject.Find("TutorialGUI"));
        Assert.Equal(1f, Time.timeScale);
        // Ten more frames remove the tutorial, restore time scale 1 and turn gravity back on.
        Assert.True(p.rigidbody.useGravity);
        p.rigidbody.velocity = new Vector3(0f, 0f, 14f);
        Play.Frames(1);
        // At 14, under 15, SLOW! is not drawn.
        Assert.Null(Play.Drawn("Label", "SLOW!"));
    }

    [Fact]
    public void LandingTutorialClosesOnReturnAndSaysDontTouchArrowsInsideTheZone()
    {
        PlayerController p = ride(12);
        Assert.NotNull(Play.Drawn("Label", "Landing Assistance"));
        // Return closes this tutorial in place of a Continue click. The 15 frames let its fade
        // finish.
        Play.Hold(1, KeyCode.Return);
        Play.Frames(15);
        Assert.Null(GameObject.Find("TutorialGUI"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Play.Drawn("Label", "DONT TOUCH ARROWS!"));

        // The zone hears OnTriggerStay from the second frame inside.
        p.transform.position = new Vector3(0f, 0.6f, 15f);
        // At z 15 the rider is inside the zone. The warning needs the two frames noted above.
        Play.Frames(2);
        Assert.NotNull(Play.Drawn("Label", "DONT TOUCH ARROWS!"));
        p.transform.position = new Vector3(0f, 0.6f, 25f);
        Play.Frames(6);
        // At z 25 the rider is out of the zone, and six frames later the warning is gone.
        Assert.Null(Play.Drawn("Label", "DONT TOUCH ARROWS!"));
    }
}
