/*
 * Jobs 1 to 5: the main menu, its settings, the Controls and Credits screens, the preview and
 * picture player, and the Kongregate user.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PickingALevelBelowTheFoldFadesOutAndLoadsItsId()
    {
        Play.Start(0);
        Play.Frames(1);
        Assert.Null(Play.Drawn("Button", "Mega Park"));

        Engine.MouseMove(300f, 200f);
        Engine.Wheel(200f);
        Play.Frames(1);
        Play.Click("Mega Park");
        Play.Frames(1);
        Assert.Equal(0, Application.loadedLevel);
        Assert.Empty(Engine.ScreenList);

        Play.Frames(12);
        Assert.Equal(4, Application.loadedLevel);
        Assert.NotNull(GameObject.FindWithTag("Player"));
        Play.NoExceptions();
    }
}
