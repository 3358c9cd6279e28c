/*
 * Checks building through the host's commands. A hotkey shows a preview at the pointer, and a left
 * press places it only if energy and metal both cover the cost and no building is in the way.
 * Resource buildings raise the gain per second.
 */
using UnityEngine;
using Xunit;

public class EconomyTests
{
    [Fact]
    public void BuildingsAreChargedAndResourceBuildingsRaiseTheGainPerSecond()
    {
        var host = new Host(1).Do("mouse 430 330", "press W");
        var economy = Game.Get<GroundPlacementController>("GameMaster");
        int energy = economy.Energy, metal = economy.Metal;
        host.Do("press Mouse0");
        // Placing the W building charges 5 energy.
        Assert.Equal(energy - 5, economy.Energy);

        metal = economy.Metal;
        host.Do("wait 2");
        // Over 2 seconds metal rises by 1 + 2 a second, the base gain plus the new building's.
        Assert.Equal(metal + 2 * (1 + 2), economy.Metal);
        Assert.Equal("Metal: " + economy.Metal, Game.Text("Metal"));

        host.Do("mouse 370 330", "press Q", "press Mouse0");
        energy = economy.Energy;
        host.Do("wait 2");
        Assert.Equal(energy + 2 * (1 + 2), economy.Energy);

        host.Do("mouse 370 331", "press Mouse0");
        Assert.Equal("Gain p/s: 2", Game.Text("Gain"));
    }

    [Fact]
    public void AHotkeyShowsAPreviewThatTheWheelTurnsAndAClickPlacesOnThePlanet()
    {
        var host = new Host(1).Do("mouse 400 360", "press A");
        Transform preview = GameObject.Find("TurretBlueprint(Clone)").transform;
        // The preview lies on the surface at radius 20, under the pointer's row 360.
        Assert.Equal(20f, preview.position.magnitude, 2);
        Assert.Equal(360f, Camera.main.WorldToScreenPoint(preview.position).y, 0);
        host.Do("scroll 1");
        Vector3 unturned = Quaternion.FromToRotation(Vector3.up, preview.up) * Vector3.forward;
        // One wheel step turns the preview 10 degrees about its up axis.
        Assert.Equal(10f, Vector3.Angle(unturned, preview.forward), 1);

        host.Do("press A");
        Assert.False(Game.Shown("TurretBlueprint(Clone)"));
        // The hotkey again, or a right press, removes the preview.
        host.Do("press A", "press Mouse1");
        Assert.False(Game.Shown("TurretBlueprint(Clone)"));

        host.Do("press A", "press Mouse0", "wait 0.1");
        Assert.Equal("Planet", GameObject.Find("Turret(Clone)").transform.parent.name);
        Assert.False(Game.Shown("TurretBlueprint(Clone)"));

        Game.Get<GroundPlacementController>("GameMaster").Energy = 0;
        host.Do("mouse 430 330", "press A");
        Assert.True(Game.Shown("TurretRedprint(Clone)"));
        host.Do("press Mouse0", "wait 0.1");
        Assert.False(Game.Shown("TurretRedprint(Clone)"));
        // With no energy, a red preview shows and the press places nothing, so one turret remains.
        Assert.Single(GameObject.FindGameObjectsWithTag("Turret"));
    }

    [Fact]
    public void BothResourcesMustCoverTheCostAndNoBuildingGoesOverAnother()
    {
        var host = new Host(1).Do("mouse 400 360");
        var economy = Game.Get<GroundPlacementController>("GameMaster");
        economy.Energy = 5;
        economy.Metal = 4;
        host.Do("press A");
        // Metal 4 is one short of the turret's cost of 5 in each resource.
        Assert.True(Game.Shown("TurretRedprint(Clone)"));
        economy.Metal = 5;
        host.Do("press Mouse1", "press A");
        Assert.True(Game.Shown("TurretBlueprint(Clone)"));
        host.Do("press Mouse0", "wait 0.1");
        Assert.Equal((0, 0), (economy.Energy, economy.Metal));

        economy.Energy = economy.Metal = 50;
        // 401 361 lands on the placed turret, so the solar preview stays and no solar building is
        // placed or charged.
        host.Do("mouse 401 361", "press Q", "wait 0.1", "press Mouse0", "wait 0.1");
        Assert.True(Game.Shown("SolarBlueprint(Clone)"));
        Assert.False(Game.Shown("Solar(Clone)"));
        Assert.Equal(50, economy.Metal);
    }
}
