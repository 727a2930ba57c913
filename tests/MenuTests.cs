/*
 * Jobs 1 to 5: the main menu, its settings, the Controls and Credits screens, the preview and
 * picture player, and the Kongregate user; also the buttons' hover sound (UtilityGUI).
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests run one at a time because Play.cs turns off xUnit parallelization. Each test begins
/// with Play.Start, which shows the main menu for one frame before anything is checked. Some menu
/// values are meant to carry over between tests, which is why the volume test puts the volume back
/// when it ends.
/// </summary>
public class MenuTests
{
    [Fact]
    public void PickingALevelBelowTheFoldFadesOutAndLoadsItsId()
    {
        Play.Start(0);
        Play.Frames(1);
        // Two menu frames in, no button reads Mega Park, so that entry sits past the visible part
        // of the level list.
        Assert.Null(Play.Drawn("Button", "Mega Park"));

        // The mouse is placed first so the wheel turn has a position, and one frame redraws the
        // list scrolled by 200.
        Engine.MouseMove(300f, 200f);
        Engine.Wheel(200f);
        Play.Frames(1);
        Play.Click("Mega Park");
        Play.Frames(1);
        // Play.Click already ran one frame and one more has passed, yet level 0 is still loaded
        // and no GUI was drawn. So the click starts a fade rather than a load.
        Assert.Equal(0, Application.loadedLevel);
        Assert.Empty(Engine.ScreenList);

        Play.Frames(12);
        // After twelve more frames the level with index 4 is loaded and the rider exists, so the
        // click loaded that entry's id.
        Assert.Equal(4, Application.loadedLevel);
        Assert.NotNull(GameObject.FindWithTag("Player"));
        Play.NoExceptions();
    }

    /// <summary>
    /// Counts the log lines where the named clip was played as a one-shot, so tests can compare how
    /// often a sound played.
    /// </summary>
    private static int sounds(string pClip)
    {
        return Engine.Log.FindAll(line => line.StartsWith("PlayOneShot " + pClip)).Count;
    }

    [Fact]
    public void QualityTogglesAndVolumeSliderSetTheEngine()
    {
        Play.Start(0);
        Engine.Click(640f, 110f); // Low Quality
        Play.Frames(2);
        // Two frames after the click the flag is set, the engine is at Fastest, and the toggle's
        // label is drawn with the selected style.
        Assert.True(GUIMainMenu.IsLowQuallity);
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
        Assert.Equal("ToggleLabelSelected", Play.Drawn("Label", "Low Quality").Style);

        // Clicking the ticked toggle does not untick it.
        Engine.Click(640f, 110f);
        Play.Frames(1);
        // The click on the ticked toggle is answered within the frame, and the flag stays true.
        Assert.True(GUIMainMenu.IsLowQuallity);

        Engine.Click(500f, 110f); // High Quality
        Play.Frames(1);
        // Choosing High Quality clears the flag and moves the engine to Fantastic.
        Assert.False(GUIMainMenu.IsLowQuallity);
        Assert.Equal(QualityLevel.Fantastic, QualitySettings.currentLevel);

        Engine.Click(490f, 170f); // the slider's left end
        Play.Frames(1);
        // The slider value goes both to the menu's own Volume and to AudioListener.volume.
        Assert.Equal(0f, GUIMainMenu.Volume);
        Assert.Equal(0f, AudioListener.volume);
        // The slider spans 126 pixels from x 490, so clicking 126 × 0.75 = 94.5 pixels in, at x
        // 584.5, sets 0.75.
        Engine.Click(490f + 126f * 0.75f, 170f); // back to the default, for the other tests
        Play.Frames(1);
        // The check allows three decimals because the value comes back from a pixel position.
        Assert.Equal(0.75f, AudioListener.volume, 3);
        Play.NoExceptions();
    }

    [Fact]
    public void ControlsAndCreditsScreensGoBackToTheMenu()
    {
        Play.Start(0);
        Play.Click("Controls");
        Play.Frames(1);
        // While the Controls picture shows, the menu's other buttons are not drawn.
        Assert.NotNull(Play.Drawn("Texture", "Controls"));
        Assert.Null(Play.Drawn("Button", "Credits"));
        Play.Click("Back to menu");
        Play.Frames(1);

        Play.Click("Credits");
        Play.Frames(1);
        Assert.NotNull(Play.Drawn("Label", "Great thanks for help to:"));
        Assert.Null(Play.Drawn("Button", "Controls"));
        Play.Click("Back to menu");
        Play.Frames(1);
        Assert.NotNull(Play.Drawn("Button", "Controls"));
        // Four clicks were made (Controls, Back, Credits, Back), and each played one ButtonClick.
        Assert.Equal(4, sounds("ButtonClick"));
        Play.NoExceptions();
    }

    [Fact]
    public void HoveringALevelShowsItsPreviewAndHoldsThePictures()
    {
        Play.Start(0);
        Engine.MouseMove(445f, 100f); // Landing Assistance, by its right edge
        Play.Frames(1);
        // Hovering a level entry replaces the intro picture with that level's preview, and
        // entering the entry plays one hover sound.
        Assert.NotNull(Play.Drawn("Texture", "preview_L2R_LandingAssistance"));
        Assert.Null(Play.Drawn("Texture", "freebord_cube"));
        Assert.Equal(1, sounds("ButtonOver"));

        // Scrolled, the level now under the mouse shows in the same place; its sound waits 0.02 s.
        Engine.Wheel(200f);
        Play.Frames(1);
        Assert.Equal(50f, Play.Drawn("Texture", "preview_9").Rect.y);
        // One frame after the scroll the count is still one. The new entry's sound comes only
        // after the 150 frames that follow.
        Assert.Equal(1, sounds("ButtonOver"));
        Play.Frames(150);
        Assert.Equal(2, sounds("ButtonOver"));

        // The intro did not move on while the preview showed.
        Engine.MouseMove(700f, 450f);
        Play.Frames(1);
        // With the mouse at (700, 450) the preview is gone and the intro's first picture,
        // freebord_cube, shows again.
        Assert.NotNull(Play.Drawn("Texture", "freebord_cube"));
        Play.NoExceptions();
    }

    [Fact]
    public void PicturePlayerShowsTheIntroLogosThenTheStreamedClip()
    {
        Play.Start(0);
        Assert.NotNull(Play.Drawn("Texture", "freebord_cube"));
        // Play.Start ran one frame, so gglogo is checked after 144 menu frames in all and
        // hbfacelogo after 240.
        Play.Frames(143);
        Assert.NotNull(Play.Drawn("Texture", "gglogo"));
        Play.Frames(96);
        Assert.NotNull(Play.Drawn("Texture", "hbfacelogo"));

        // A frame from the web stand-in has no asset name.
        Assert.True(Play.Until(() => Engine.ScreenList.Exists(r => r.Kind == "Texture" && r.Text == "")));
        Play.NoExceptions();
    }

    [Fact]
    public void AClipWhosePicturesFailToDownloadIsSkippedForTheNext()
    {
        Play.Start(0);
        // The first streamed clip's folder is one the web stand-in has no pictures in.
        object[] clips = (object[])typeof(PictureVideoPlayer).GetField("m_clipList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PictureVideoPlayer.Instance);
        // The folder address is swapped before the player reaches this clip, so its downloads
        // fail.
        clips[1].GetType().GetField("m_folderURL", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(clips[1], "http://videos.example/none?");
        Assert.True(Play.Until(() => Engine.ScreenList.Exists(r => r.Kind == "Texture" && r.Text == "")));
        // Pictures from a later clip still show, and a 404 for the failed clip is logged.
        Assert.True(Play.Logged("Log: PictureVideoPlayer: Clip: 404"));
    }

    [Fact]
    public void SignedInKongregateUserIsGreetedAndTheApiOutlivesLevels()
    {
        Play.Start(0);
        Play.Click("Sign in to Kongregate");
        // Play.Click has already run the answering frame, so the sign-in request is in the log by
        // now.
        Assert.True(Play.Logged("ExternalCall kongregate.services.showSignInBox()"));
        // Sends the sign-in callback directly as a message. The greeting shows the second '|'
        // field, here Rider.
        GameObject.Find("KongregateAPI").SendMessage("OnKongregateUserSignedIn", "42|Rider|token");
        Play.Frames(1);
        Assert.NotNull(Play.Drawn("Label", "Hello\nRider"));
        Assert.Null(Play.Drawn("Button", "Sign in"));

        Play.Click("Petit Park");
        // Fifteen frames let each fade finish before the next click.
        Play.Frames(15);
        Play.Click("Main Menu");
        Play.Frames(15);
        Assert.Equal(0, Application.loadedLevel);
        // Back on the menu there is still only one KongregateAPI, and it keeps the signed-in name.
        Assert.Single(Object.FindObjectsOfType(typeof(KongregateAPI)));
        Assert.NotNull(Play.Drawn("Label", "Hello\nRider"));
        Play.NoExceptions();
    }

    [Fact]
    public void KongregateGuestIsStillOfferedSignIn()
    {
        Play.Start(0);
        // Starting the menu logs the init call with the object name and the callback it expects.
        Assert.True(Play.Logged("initAPI('KongregateAPI', 'OnKongregateAPILoaded')"));
        GameObject api = GameObject.Find("KongregateAPI");
        // A guest, with id 0 and an empty last field, still marks the API as loaded but leaves the
        // sign-in button.
        api.SendMessage("OnKongregateAPILoaded", "0|Guest|");
        Play.Frames(1);
        Assert.True(KongregateAPI.Instance.IsKongregate);
        Assert.NotNull(Play.Drawn("Button", "Sign in to Kongregate"));

        // A second load message with a user id replaces the guest, and the greeting appears.
        api.SendMessage("OnKongregateAPILoaded", "7|Ann|t");
        Play.Frames(1);
        Assert.NotNull(Play.Drawn("Label", "Hello\nAnn"));
    }

    [Fact]
    public void HoverSoundPlaysOnceOnEnteringAButton()
    {
        Play.Start(0);
        Engine.MouseMove(700f, 230f); // Controls
        Play.Frames(5);
        Engine.MouseMove(700f, 400f);
        Play.Frames(1);
        Engine.MouseMove(700f, 280f); // Credits
        Play.Frames(5);
        Engine.MouseMove(700f, 230f);
        Play.Frames(1);
        // Entering Controls, Credits, then Controls again gives three sounds. Resting five frames
        // on a button, or moving to empty space at y 400, adds none.
        Assert.Equal(3, sounds("ButtonOver"));
    }
}
