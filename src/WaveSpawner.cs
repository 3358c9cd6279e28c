/*
 * Spawns waves of enemies at spawnPoint, one wave at a time. The static EnemiesAlive is raised
 * here for each spawn and lowered by Enemy whenever one leaves. The countdown to the next wave is
 * reset when a wave starts and only ticks while no enemies are alive, starting from 2 seconds for
 * the first wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaveSpawner : MonoBehaviour
{
    public static int EnemiesAlive;

    public Wave[] waves;
    public int amountWaves;

    public Transform spawnPoint;

    public float timeBetweenWaves = 25f;
    private float countdown = 2f;

    public Text waveText;

    private int waveIndex;

    void Start()
    {
        waveText.text = "Wave:" + waveIndex + "/" + amountWaves;
        // Reset on start because a static value outlives scene reloads.
        EnemiesAlive = 0;
    }

    void Update()
    {
        if (EnemiesAlive > 0)
            return;

        if (countdown <= 0f) 
        {
            StartCoroutine(SpawnWave());

            countdown = timeBetweenWaves;
        }

        countdown -= Time.deltaTime;
    }

    IEnumerator SpawnWave()
    {
        // After the last wave no more enemies come.
        if (waveIndex >= waves.Length)
            yield break;

        Wave wave = waves[waveIndex];

        for(int i = 0; i < wave.count; i++)
        {
            SpawnEnemy(wave.enemy);
            // rate is enemies per second, so rate 2 waits 0.5 s between spawns.
            yield return new WaitForSeconds(1f / wave.rate);
        }

        // The index and the wave text advance only after the whole wave has spawned.
        waveIndex++;
        waveText.text = "Wave:" + waveIndex + "/" + amountWaves;
    }

    void SpawnEnemy(GameObject enemy)
    {
        Instantiate(enemy, spawnPoint.position, spawnPoint.rotation);
        EnemiesAlive++;
    }
}
