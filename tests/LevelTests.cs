/*
 * Jobs 6 and 7: the level HUD (timer, score counter, latest trick, Restart, Main Menu and R, low
 * quality, low-FPS notice) and the level end with its high-score dialog and top-10 list.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    // Holds Space until the rider hits the level end block.
    private static PlayerController rideIntoTheEnd()
    {
        PlayerController player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        // The key stays down over all the frames Play.Until runs, and is released only once the
        // level end is reached.
        Engine.KeyDown(KeyCode.Space);
        Assert.True(Play.Until(() => player.State == PlayerState.LevelEnd));
        Engine.KeyUp(KeyCode.Space);
        return player;
    }

    private static GUIRecord timer()
    {
        // Found by its top edge at y 5 rather than by its text, which changes as time passes.
        return Engine.ScreenList.Find(r => r.Kind == "Label" && r.Rect.y == 5f);
    }

    [Fact]
    public void TimerTurnsYellowThenRedThenTimesOutAndTheEndNoLongerCounts()
    {
        Play.Start(1);
        // With a 3 s limit, after 1 s the timer shows 2 s left in green.
        Camera.main.GetComponent<GUILevel>().LevelTime = 3f;
        PlayerController player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        Engine.KeyDown(KeyCode.Space);
        Play.Frames(60);
        Assert.Equal("00:02:00", timer().Text);
        Assert.Equal(Color.green, timer().TextColor);
        Assert.NotNull(Play.Drawn("Label", "DROP IN!"));
        Play.Frames(60);
        // At 2 s, with 1 s left, it is yellow; at 141 frames, with 0.65 s left, it is red.
        Assert.Equal(Color.yellow, timer().TextColor);
        Play.Frames(21);
        Assert.Equal(Color.red, timer().TextColor);
        // At 210 frames, 0.5 s past the limit, the timer reads negative and Time Out shows in red.
        Play.Frames(69);
        Assert.Equal("-00:00:01", timer().Text);
        Assert.Equal(Color.red, Play.Drawn("Label", "Time Out").TextColor);

        // Past time out a trick no longer counts and the end block does not end the level.
        GUILevel.ReportScore("500", "Late Slide");
        Play.Frames(120);
        // Past z 58 the rider has gone beyond the end block, yet the state is not LevelEnd and
        // time still runs.
        Assert.True(player.Position.z > 58f);
        Assert.NotEqual(PlayerState.LevelEnd, player.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("SCORE: 0", Play.Drawn("Label", "SCORE:").Text);
        Play.NoExceptions();
    }

    [Fact]
    public void ReportedScoreCountsUpTintedUnderTheLatestTrick()
    {
        Play.Start(1);
        Play.Frames(30);
        // After 30 frames a 5000-point trick starts the counter, which shows 41 on the next frame,
        // in yellow.
        GUILevel.ReportScore("5000", "Big Slide");
        Play.Frames(1);
        GUIRecord score = Play.Drawn("Label", "SCORE:");
        Assert.Equal("SCORE: 41", score.Text);
        Assert.Equal(new Color(1f, 1f, 0f, 1f), score.TextColor);
        Assert.NotNull(Play.Drawn("Label", "Big Slide"));
        Assert.True(Play.Logged("Play ScoreHard"));

        // 125 frames later the count has reached the full 5000 and turned green.
        Play.Frames(125);
        score = Play.Drawn("Label", "SCORE:");
        Assert.Equal("SCORE: 5000", score.Text);
        Assert.Equal(Color.green, score.TextColor);
    }

    [Fact]
    public void RestartFadesThenReloadsWithoutTheTutorialRReloadsAtOnceAndMainMenuLeaves()
    {
        // Level 11 shows TutorialGUI, which Restart removes at once.
        Play.Start(11);
        Play.Frames(1);
        GameObject player = GameObject.FindWithTag("Player");
        Play.Click("Restart");
        Assert.True(GameObject.Find("TutorialGUI") == null);
        // Six frames into the fade the old player still exists and the button's red channel lies
        // between its ends; seven more frames reload level 11.
        Play.Frames(6);
        Assert.True(player != null);
        Assert.InRange(Play.Drawn("Button", "Restart").Color.r, 0.55f, 0.95f);
        Play.Frames(7);
        Assert.True(player == null);
        Assert.Equal(11, Application.loadedLevel);

        player = GameObject.FindWithTag("Player");
        // R reloads on the next frame, with no fade.
        Play.Hold(1, KeyCode.R);
        Play.Frames(1);
        Assert.True(player == null);
        Assert.Equal(11, Application.loadedLevel);

        Play.Click("Main Menu");
        // Main Menu also fades for 13 frames, then loads level 0.
        Play.Frames(13);
        Assert.Equal(0, Application.loadedLevel);
        Play.NoExceptions();
    }

    [Fact]
    public void LowQualityPickedInTheMenuStartsTheLevelWithFogAndDiffuseShaders()
    {
        Play.Start(0);
        Play.Frames(1);
        // The low-quality toggle draws as "[ ]" while unchecked; a click 5 pixels inside its rect
        // checks it.
        GUIRecord low = Play.Drawn("Toggle", "[ ]");
        Engine.Click(low.Rect.x + 5f, low.Rect.y + 5f);
        Play.Frames(1);
        Play.Click("Easygoing Avenue");
        Play.Frames(14);
        Assert.NotEqual(0, Application.loadedLevel);

        Camera camera = Camera.main;
        // The choice carries into the loaded level: fog, a solid-colour clear, a far plane of 250
        // and the Diffuse shader on the rider.
        Assert.True(RenderSettings.fog);
        Assert.Equal(CameraClearFlags.SolidColor, camera.clearFlags);
        Assert.Equal(250f, camera.far);
        PlayerController player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        Assert.Equal("Diffuse", player.PlayerModel.renderer.sharedMaterial.shader.name);

        // Low quality already: no notice on a slow machine.
        slowFrames(70);
        Assert.Null(Play.Drawn("Label", "LOW FPS:"));
    }

    // Frames of 1/20 s, as on a slow machine.
    private static void slowFrames(int pCount)
    {
        for (int i = 0; i < pCount; i++)
        {
            // 0.05 s a frame is 20 frames a second.
            Engine.RunFrame(0.05f);
        }
    }

    [Fact]
    public void SlowFramesShowTheLowFpsNoticeUntilTheFrameRateRecovers()
    {
        Play.Start(1);
        // 50 slow frames (2.5 s) show no notice yet; 20 more (3.5 s in all) do.
        slowFrames(50);
        Assert.Null(Play.Drawn("Label", "LOW FPS:"));
        slowFrames(20);
        Assert.NotNull(Play.Drawn("Label", "LOW FPS:"));
        Play.Frames(70);
        Assert.Null(Play.Drawn("Label", "LOW FPS:"));
    }

    [Fact]
    public void TheEndStopsTimeThenTheDialogSubmitsOnceSignedInAndTheTop10HoldsTheScore()
    {
        Play.Start(2);
        GUILevel.ReportScore("1000", "Slide");
        PlayerController player = rideIntoTheEnd();
        // Reaching the end freezes game time.
        Assert.True(Time.timeScale < 1e-6f);
        Assert.True(Play.Logged("Play LevelEnd"));
        // For 59 frames the time left is shown and the dialog is not; three more frames bring it
        // in.
        Play.Frames(59);
        Assert.Null(Play.Drawn("Label", "You made it!"));
        Assert.NotNull(Play.Drawn("Label", "TIME LEFT: 00:5"));
        Play.Frames(3);

        // Not signed in: the prompt, and R does not reload under the dialog.
        Assert.NotNull(Play.Drawn("Label", "You must be signed in"));
        Play.Click("Sign in to Kongregate");
        Assert.True(Play.Logged("ExternalCall kongregate.services.showSignInBox()"));
        Assert.False(Play.Logged("kongregate.stats.submit"));
        // Under the dialog R does not reload: the old player still exists.
        Play.Hold(1, KeyCode.R);
        Play.Frames(1);
        Assert.True(player != null);

        // Split on spaces and ')', the score line has the total at index 1 and the bonus at index
        // 4; the total must be the reported 1000 plus the bonus.
        string[] words = Play.Drawn("Label", "Score: ").Text.Split(' ', ')');
        int total = int.Parse(words[1]);
        int bonus = int.Parse(words[4]);
        Assert.Equal(1000 + bonus, total);
        Assert.InRange(bonus, 4000, 4999);
        Assert.NotNull(Play.Drawn("Label", "Best trick: Slide"));

        // Signed in, the next frame posts (and says submitted); the label is back once it is done.
        GameObject.Find("KongregateAPI").SendMessage("OnKongregateUserSignedIn", "71|EndRider|tok");
        Play.Frames(2);
        Assert.True(Play.Until(() => Play.Drawn("Label", "EndRider, your score has been submitted!") != null));
        // The level's highscore is posted with the total, and the best trick with its 1000 points.
        Assert.True(Play.Logged("ExternalCall kongregate.stats.submit('Highscore_Level_2', " + total + ")"));
        Assert.True(Play.Logged("ExternalCall kongregate.stats.submit('Highscore_BestTrick', 1000)"));

        // Return opens the top-10 list; its rows arrive later, so the name is awaited.
        Play.Hold(1, KeyCode.Return);
        Play.Frames(2);
        Assert.NotNull(Play.Drawn("Label", "TOP 10 SCORES"));
        Assert.True(Play.Until(() => Play.Drawn("Label", "EndRider") != null));
        Assert.NotNull(Play.Drawn("Label", total.ToString()));
        Play.Click("Back");
        Play.Frames(1);
        Assert.Null(Play.Drawn("Label", "TOP 10 SCORES"));
        Assert.NotNull(Play.Drawn("Button", "Restart"));
        Play.NoExceptions();
    }

    [Fact]
    public void ANonAsciiUserNameGetsATokenTheServerRefusesShownAsAnError()
    {
        Play.Start(3);
        // Signed in before the end, the dialog submits without a prompt.
        GameObject.Find("KongregateAPI").SendMessage("OnKongregateUserSignedIn", "72|Zoë|tok");
        rideIntoTheEnd();
        Assert.True(Play.Until(() => Play.Drawn("Label", "Error: ") != null));
        // The label shows the WWW error, which for an HTTP error is the status code and reason:
        // 403 Forbidden.
        Assert.Equal("Error: 403 Forbidden", Play.Drawn("Label", "Error: ").Text);
        Assert.Null(Play.Drawn("Label", "submitted"));
    }
}
