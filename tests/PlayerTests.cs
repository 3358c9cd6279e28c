/*
 * Checks the astronaut through the host's commands. A left press on it and then a right press send
 * it walking to the pointed surface point. The axes move it along the surface, and a force field
 * follows it and stops bombs by chance.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests
{
    [Fact]
    public void TheAstronautStandsUntilSentThenWalksThereAndTheAxesMoveItOnTheSurface()
    {
        var host = new Host(1);
        Transform player = GameObject.Find("Player").transform;
        Animator animator = player.GetComponent<Animator>();
        Vector3 start = player.position;
        host.Do("wait 1");
        Assert.True(Vector3.Distance(start, player.position) < 0.01f);

        // A right press without the left press at 400 300 first leaves the astronaut where it
        // stood.
        host.Do("mouse 470 300", "press Mouse1", "wait 0.2");
        Assert.Equal(start, player.position);

        host.Do("mouse 400 300", "press Mouse0", "mouse 470 300", "press Mouse1", "wait 0.2");
        Assert.True(animator.GetBool("isWalking"));
        host.Do("wait 2");
        Assert.False(animator.GetBool("isWalking"));
        Assert.Equal(470f, Camera.main.WorldToScreenPoint(player.position).x, 0);
        // It stops under the pointer's column 470, on the surface at radius 20.
        Assert.Equal(20f, player.position.magnitude, 1);

        Vector3 arrived = player.position;
        host.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.5");
        Assert.True(Vector3.Distance(arrived, player.position) > 5f);
        Assert.Equal(20f, player.position.magnitude, 0);
        // After moving over 5 units, it still stands on the surface with its up along the planet's
        // radius.
        Assert.True(Vector3.Angle(player.up, player.position) < 1f);
    }

    [Fact]
    public void TheForceFieldFollowsTheAstronautAndStopsABombWhenItsRollBeatsItsOdds()
    {
        var host = new Host(1).Do("mouse 400 300", "press Mouse0", "mouse 470 300", "press Mouse1", "wait 1");
        Transform player = GameObject.Find("Player").transform;
        ForceField field = GameObject.Find("PlayerForceField").GetComponent<ForceField>();
        Assert.Equal(player.position, field.transform.position);

        GameObject bombPrefab = Game.Get<WaveSpawner>("GameMaster").waves[3].enemy.GetComponent<Enemy>().bomb;
        foreach (int odds in new[] { 100, 0 })
        {
            field.odds = odds;
            GameObject bomb = Object.Instantiate(bombPrefab, player.position + player.up * 15f, Quaternion.identity);
            bomb.GetComponent<Bullet>().Seek(player);
            string log = Game.Log(host, "wait 0.6");
            // Odds of 100 let the bomb through, and odds of 0 stop it, print NotTodayMyFriend and
            // destroy it.
            Assert.Equal(odds == 0, log.Contains("NotTodayMyFriend"));
            Assert.Equal(odds == 0, bomb == null);
            host.Do("wait 0.5");
        }
    }
}
