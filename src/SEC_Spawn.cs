/*
 * Calls SEC_Game.TriggerSpawn once every spawnTime seconds, checking the elapsed time each frame,
 * until kill clears keepSpawning.
 */
using UnityEngine;
using System.Collections;

public class SEC_Spawn : MonoBehaviour
{
    private float startTime;
    private SEC_Game mother;
    public float spawnTime;
    public bool keepSpawning { get; set; }

    public void Start()
    {
        keepSpawning = true;
        mother = FindObjectOfType<SEC_Game>();
        startTime = Time.time;
        StartCoroutine(Spawn());
    }

    public void kill()
    {
        keepSpawning = false;
    }

    private IEnumerator Spawn()
    {
        while (keepSpawning)
        {
            if (Time.time - startTime >= spawnTime)
            {
                // Resetting startTime at each spawn measures the interval from the last spawn.
                startTime = Time.time;
                mother.TriggerSpawn();
                yield return null;
            }
            yield return null;
        }
        yield return null;
    }
}
