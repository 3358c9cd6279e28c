/*
 * Plays whole games through the host's commands and checks combat: planet damage ending the game,
 * bomber runs, health bars and kill pay, and turret and laser targeting and upgrades. Seven of the
 * eight tests start from Battle.With, which disables the wave spawner and places one building by
 * hotkey at screen point 400 360. Battle.Spawn then adds still enemies and counts them in
 * WaveSpawner.EnemiesAlive. Checks that an object equals null rely on Unity's equality, under
 * which a destroyed object does.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class CombatTests
{
    [Fact]
    public void EnemiesThatReachThePlanetDamageItUntilTheGameIsOver()
    {
        var host = new Host(1).Do("wait 7");
        Assert.Equal("Planet Health: 9", Game.Text("PlanetHealth"));
        // Twenty points overshoot the 9 left, yet the label must read 0, not a negative value.
        Game.Get<GameLogic>("GameMaster").Damage(20);
        Assert.Equal("Planet Health: 0", Game.Text("PlanetHealth"));
        host.Do("wait 0.1");
        Assert.True(Game.Shown("GameOver"));
        // MainEport must be the active scene 2.9 seconds after the damage and MovieScene by 3.1
        // seconds.
        host.Do("wait 2.8");
        Assert.Equal("MainEport", SceneManager.GetActiveScene().name);
        host.Do("wait 0.2");
        Assert.Equal("MovieScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BombersFlyTheWaypointsBombTheNearestTurretAndLeave()
    {
        var host = Battle.With("A");
        Tower turret = Battle.Turret;
        // With a range of zero the turret cannot shoot the bomber, so it can only be lost to the
        // bomb.
        turret.range = 0;
        Enemy bomber = Battle.Spawn(3, new Vector3(0, 0, -60));
        // Spawn set startSpeed to 0, and restoring it lets only this enemy fly.
        bomber.startSpeed = 8;
        host.Do("wait 0.04");
        Assert.True(Vector3.Distance(Waypoints.points[0].position, bomber.transform.position) < 1f);
        // Game.Log gathers what the game prints during these ten seconds, and the bomb's hit is
        // expected to print Rip.
        string log = Game.Log(host, "wait 10");
        Assert.Contains("Rip", log);
        Assert.True(turret == null);
        host.Do("wait 10");
        Assert.True(bomber == null);
        // Spawn raised the count to 1, so the bomber leaving must bring it back to 0.
        Assert.Equal(0, WaveSpawner.EnemiesAlive);
    }

    [Fact]
    public void HitsLowerTheHealthBarAKillPaysAndTheInfoPanelOpensOnAClick()
    {
        var host = Battle.With("A");
        // With the turret gone, health changes only through the TakeDamage calls below.
        Object.Destroy(Battle.Turret.gameObject);
        Enemy first = Battle.Spawn(0, new Vector3(0, 20, -50)), second = Battle.Spawn(0, new Vector3(20, 0, -50));
        host.Do("wait 0.1");
        Assert.True(first.localUI.activeSelf);
        Assert.False(second.localUI.activeSelf);
        // A left press at 100 500, away from both enemies, must close the first enemy's panel.
        host.Do("mouse 100 500", "press Mouse0");
        Assert.False(first.localUI.activeSelf);
        Vector3 pixel = Camera.main.WorldToScreenPoint(second.transform.position);
        host.Do($"mouse {pixel.x} {pixel.y}", "press Mouse0");
        Assert.True(second.localUI.activeSelf);
        // With the pointer over the panel's UI, the press is not a click off it, so the panel
        // stays open.
        host.Do("hover NormalEnemyInfo", "press Mouse0", "leave NormalEnemyInfo");
        Assert.True(second.localUI.activeSelf);

        second.TakeDamage(40);
        // Spawned enemies start at 100 health, so 40 damage leaves 60, a fill of 60/100 = 0.6.
        Assert.Equal(0.6f, second.healthBar.fillAmount, 3);
        int metal = Game.Get<GroundPlacementController>("GameMaster").Metal;
        second.TakeDamage(60);
        // These two calls take 120 against the 60 left, and the metal check below still expects
        // the kill to pay exactly 5.
        second.TakeDamage(60);
        host.Do("wait 0.02");
        Assert.True(second == null);
        // Two were spawned and one killed, leaving 1.
        Assert.Equal(1, WaveSpawner.EnemiesAlive);
        Assert.True(Game.Shown("EnemyExplosion(Clone)"));
        Assert.Equal(metal + 5, Game.Get<GroundPlacementController>("GameMaster").Metal);
    }

    [Fact]
    public void ATurretShootsAnEnemyInRangeAndAnUpgradedBulletHitsAllInItsBlast()
    {
        var host = Battle.With("A");
        Enemy near = Battle.Spawn(0, new Vector3(0, 30, -25)), far = Battle.Spawn(0, new Vector3(0, 35, -20));
        host.Do("wait 1");
        // Only one of the two enemies has been hit in the first second.
        Assert.Equal((50f, 100f), (near.health, far.health));

        // Upgrade 1 gives the bullet a blast, and the far enemy is then put 3 units beside the
        // near one.
        Battle.Turret.UpgradeTurret(1);
        far.transform.position = near.transform.position + new Vector3(3, 0, 0);
        host.Do("wait 1");
        Assert.True(near == null);
        // The far enemy loses 50 while the near one dies, so one blast reached both.
        Assert.Equal(50f, far.health);
    }

    [Fact]
    public void ATurretLeavesEnemiesOutOfRangeOrBelowItsHorizon()
    {
        // The first point is out of range and the second below the horizon, and each gets a fresh
        // game.
        foreach (Vector3 at in new[] { new Vector3(0, 45, -20), new Vector3(0, -10, -25) })
        {
            var host = Battle.With("A");
            Enemy enemy = Battle.Spawn(0, at);
            host.Do("wait 2");
            Assert.Equal(100f, enemy.health);
            Assert.False(Game.Shown("Bullet(Clone)"));
        }
    }

    [Fact]
    public void ALaserHoldsOneEnemyInRangeAndBurnsItWithItsUpgrades()
    {
        // Hotkey D places a laser.
        var host = Battle.With("D");
        Tower laser = Battle.Turret;
        Enemy held = Battle.Spawn(0, new Vector3(0, 25, -30));
        host.Do("wait 0.6");
        Assert.True(laser.lineRenderer.enabled);
        Enemy nearer = Battle.Spawn(0, new Vector3(0, 20, -22));
        host.Do("wait 1");
        Assert.Equal(100f, nearer.health);
        // After about 1.6 seconds of burn at 30 a second, 48 is lost. The bounds, 27 to 51, allow
        // 0.9 to 1.7 seconds.
        Assert.InRange(held.health, 100f - 30f * 1.7f, 100f - 30f * 0.9f);

        laser.UpgradeLaser(4);
        laser.UpgradeLaser(2);
        held.startSpeed = 8;
        host.Do("wait 0.1");
        // After upgrades 4 and 2, a startSpeed of 8 shows as speed 4 and the enemy counts as
        // disabled.
        Assert.Equal(4f, held.speed);
        Assert.True(held.isDisabled);

        laser.UpgradeLaser(6);
        float before = held.health;
        host.Do("wait 0.5");
        float firstHalf = before - held.health;
        before = held.health;
        host.Do("wait 0.5");
        // With upgrade 6 the burn grows, so the second half second takes more health than the
        // first.
        Assert.True(before - held.health > firstHalf);

        held.transform.position = new Vector3(0, 60, -40);
        host.Do("wait 0.6");
        float health = nearer.health;
        host.Do("wait 0.2");
        Assert.True(nearer.health < health);
        nearer.transform.position = new Vector3(0, 60, 40);
        host.Do("wait 0.6");
        Assert.False(laser.lineRenderer.enabled);

        nearer.transform.position = new Vector3(0, 20, -22);
        host.Do("wait 0.6");
        Assert.True(laser.lineRenderer.enabled);
        // Below the horizon counts as out of reach, and the beam is off within 0.1 second.
        nearer.transform.position = new Vector3(0, -10, -25);
        host.Do("wait 0.1");
        Assert.False(laser.lineRenderer.enabled);
    }

    [Fact]
    public void ATurretsPanelShowsItsStatsAndSellsUpgradesUpToAReplacement()
    {
        var host = Battle.With("A");
        var economy = Game.Get<GroundPlacementController>("GameMaster");
        economy.Energy = economy.Metal = 20;
        // A press one pixel below where the turret was placed opens its panel.
        host.Do("mouse 400 361", "press Mouse0", "wait 0.1");
        Assert.Equal("Range: 30", Game.Text("TurretPanelRange"));
        Assert.Equal("Fire Rate: 1", Game.Text("TurretPanelFireRate"));
        Assert.Equal(1f, Game.Get<Image>("TurretPanelHealth").fillAmount);

        // Damage costs 2 and range 4 of each resource, so 20 - 6 = 14. Taking range closes off
        // rateOfFire and minigun.
        host.Do("hover damage", "press Mouse0", "leave damage", "button damage", "button range");
        Assert.Equal("Range: 45", Game.Text("TurretPanelRange"));
        Assert.Equal((14, 14), (economy.Energy, economy.Metal));
        Assert.False(Game.Get<Button>("rateOfFire").interactable);
        Assert.False(Game.Get<Button>("minigun").interactable);
        host.Do("button sniper", "wait 0.1");
        // The sniper costs 8 more: 14 - 8 = 6.
        Assert.Equal((6, 6), (economy.Energy, economy.Metal));
        Assert.False(Game.Shown("Turret(Clone)"));
        Assert.Equal("Planet", GameObject.Find("Sniper(Clone)").transform.parent.name);

        host.Do("mouse 400 361", "press Mouse0", "wait 0.1");
        Assert.True(Game.Shown("SniperPanel"));
        host.Do("mouse 100 500", "press Mouse0");
        Assert.False(Game.Shown("SniperPanel"));
    }

    [Fact]
    public void UpgradesCostTheirTierInBothResourcesAndUnlockTheirBranch()
    {
        var host = Battle.With("A");
        var economy = Game.Get<GroundPlacementController>("GameMaster");
        economy.Energy = economy.Metal = 6;
        // Damage at 2 and rateOfFire at 4 spend exactly the 6 of each.
        host.Do("mouse 400 361", "press Mouse0", "wait 0.1", "button damage", "button rateOfFire");
        Assert.Equal((0, 0), (economy.Energy, economy.Metal));
        Assert.Equal("Fire Rate: 2.5", Game.Text("TurretPanelFireRate"));
        Assert.True(Game.Get<Button>("missles").interactable && Game.Get<Button>("minigun").interactable);
        Assert.False(Game.Get<Button>("sniper").interactable);
        economy.Energy = 100;
        economy.Metal = 7;
        // Metal 7 falls short of the third tier's 8 despite 100 energy, so nothing is spent.
        host.Do("button minigun");
        Assert.Equal((100, 7), (economy.Energy, economy.Metal));

        host = Battle.With("D");
        economy = Game.Get<GroundPlacementController>("GameMaster");
        // 2 + 4 + 8 + 10 = 24 buys range, emp, slow and branch, one per tier, ending at 0.
        economy.Energy = economy.Metal = 2 + 4 + 8 + 10;
        host.Do("mouse 400 361", "press Mouse0", "wait 0.1", "button range");
        Assert.True(Game.Get<Button>("damage").interactable && Game.Get<Button>("emp").interactable);
        host.Do("button emp");
        // Taking emp at the second tier locks out damage.
        Assert.False(Game.Get<Button>("damage").interactable);
        host.Do("button slow", "button branch");
        Assert.Equal((0, 0), (economy.Energy, economy.Metal));
        Assert.False(Game.Get<Button>("overCharge").interactable);
    }
}
