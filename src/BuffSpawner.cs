/*
 * Spawns HealthPrefab at a random point with x and y each from -3 to 3 about every ten seconds,
 * and destroys each copy fifteen seconds after it appears.
 */
using UnityEngine;

public class BuffSpawner : MonoBehaviour
{
    [SerializeField] GameObject HealthPrefab; 
    float spawnTimer;

    // Update is called once per frame
    void Update()
    {
        if(Time.time > spawnTimer)
        {
            Destroy(Instantiate(HealthPrefab, randomizeSpawnLocation(), Quaternion.identity), 15);
            spawnTimer = Time.time + 10f;

        }
    }

    Vector3 randomizeSpawnLocation()
    {
        return new Vector2(Random.Range(-3f, 3f), Random.Range(-3f, 3f));
    }
}
