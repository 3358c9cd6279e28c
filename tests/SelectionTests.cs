/*
 * Places a turret with A and a mine with W, then clicks each and the astronaut to check that only
 * the matching side panel shows and that Escape hides all of them. It also checks that hovering a
 * build button shows its tip and logs the pointer events.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SelectionTests
{
    [Fact]
    public void ALeftClickSelectsATurretAMineOrTheAstronautAndEscapeClearsIt()
    {
        var host = new Host(1).Do("mouse 400 360", "press A", "press Mouse0", "mouse 430 330", "press W", "press Mouse0", "wait 0.1");

        // A click one pixel off the placement point still selects the turret.
        host.Do("mouse 400 361", "press Mouse0");
        Assert.Equal("Range: 30", Game.Text("Range"));
        Assert.Equal("Fire Rate: 1", Game.Text("FireRate"));
        Assert.Equal(1f, Game.Get<Image>("TurretHealth").fillAmount);
        Assert.False(Game.Shown("ResourceSidePanel"));

        host.Do("mouse 430 331", "press Mouse0");
        Assert.Equal("Gain p/s: 2", Game.Text("Gain"));
        Assert.False(Game.Shown("TurretSidePanel"));

        host.Do("mouse 400 300", "press Mouse0");
        Assert.True(Game.Shown("PlayerSidePanel"));
        Assert.False(Game.Shown("ResourceSidePanel"));

        host.Do("press Escape");
        Assert.False(Game.Shown("PlayerSidePanel") || Game.Shown("TurretSidePanel") || Game.Shown("ResourceSidePanel"));
    }

    [Fact]
    public void HoveringABuildButtonShowsItsTip()
    {
        var host = new Host(1);
        Assert.False(Game.Shown("LaserTip"));
        // Game.Log returns what the command wrote, which must include the pointer enter event.
        Assert.Contains("Enter", Game.Log(host, "hover Laser"));
        Assert.True(Game.Shown("LaserTip"));
        Assert.Contains("Exit", Game.Log(host, "leave Laser"));
        Assert.False(Game.Shown("LaserTip"));
    }
}
