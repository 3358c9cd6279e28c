/*
 * Builds a minimal scene by hand with a WaveSpawner, a tagged drone prefab and a spawn point. It
 * then steps the engine in fixed frames to check spawn timing, spawn position, the alive count and
 * the wave counter text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class WaveTests
{
    /// <summary>
    /// Converts seconds to a whole number of fixed steps, rounded to the nearest. For instance, at
    /// a step of 0.02, 1.9 seconds runs 95 frames.
    /// </summary>
    static void Run(float seconds)
    {
        for (int i = (int)System.Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--) Engine.Frame();
    }

    [Fact]
    public void AWaveSpawnsItsCountAtItsRateThenCountsItself()
    {
        // Clears static engine state left over from other tests.
        Engine.Reset();
        GameObject drone = GameObject.Prefab("Drone");
        drone.tag = "Enemy";
        WaveSpawner spawner = new GameObject("GameMaster").AddComponent<WaveSpawner>();
        spawner.waves = new[] { new Wave { enemy = drone, count = 3, rate = 2 } };
        spawner.amountWaves = 1;
        spawner.spawnPoint = new GameObject("Spawnpoint").transform;
        spawner.spawnPoint.position = new Vector3(0, 0, -60);
        spawner.waveText = new GameObject("Wave").AddComponent<Text>();

        // Nothing spawns before about 2 seconds. The first drone appears between 1.9 and 2.1
        // seconds at the spawn point.
        Run(1.9f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Run(0.2f);
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
        Assert.Equal(new Vector3(0, 0, -60), GameObject.FindGameObjectsWithTag("Enemy")[0].transform.position);
        // A rate of 2 means one drone every 0.5 seconds, so the second drone comes by 2.6 seconds
        // and the third by 3.1.
        Run(0.5f);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Run(0.5f);
        Assert.Equal(3, WaveSpawner.EnemiesAlive);
        // The counter still reads 0 after all three spawns and turns to 1/1 only half a second
        // later.
        Assert.Equal("Wave:0/1", spawner.waveText.text);
        Run(0.5f);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Assert.Equal("Wave:1/1", spawner.waveText.text);
    }
}
