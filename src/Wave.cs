using UnityEngine;

/// <summary>
/// One wave for the WaveSpawner: how many of which enemy, and how many spawn per second.
/// </summary>
[System.Serializable]
public class Wave
{
    public GameObject enemy;
    public int count;
    public float rate;
}
