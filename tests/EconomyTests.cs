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
        Assert.Equal(energy - 5, economy.Energy);

        metal = economy.Metal;
        host.Do("wait 2");
        Assert.Equal(metal + 2 * (1 + 2), economy.Metal);
        Assert.Equal("Metal: " + economy.Metal, Game.Text("Metal"));

        host.Do("mouse 370 330", "press Q", "press Mouse0");
        energy = economy.Energy;
        host.Do("wait 2");
        Assert.Equal(energy + 2 * (1 + 2), economy.Energy);

        host.Do("mouse 370 331", "press Mouse0");
        Assert.Equal("Gain p/s: 2", Game.Text("Gain"));
    }
}
