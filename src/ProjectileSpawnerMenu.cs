/*
 * Runs the same five timed volley patterns as ProjectileSpawner, but has no aimed basic shot and
 * no player reference. Start converts each configured delay into an absolute time, and Update
 * invokes each pattern's UnityEvent once that time has passed. AttackPattern1 to 5 spawn one
 * randomly chosen prefab at every location in their array, then push their timer forward.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileSpawnerMenu : MonoBehaviour
{
    [SerializeField] GameObject[] projectiles;
    [SerializeField] Transform[] attackPattern1Locations;
    [SerializeField] Transform[] attackPattern2Locations;
    [SerializeField] Transform[] attackPattern3Locations;
    [SerializeField] Transform[] attackPattern4Locations;
    [SerializeField] Transform[] attackPattern5Locations;
    /// <summary>
    /// Seconds between volleys of a pattern, added to Time.time each time it fires.
    /// </summary>
    [SerializeField] float attackPattern1SpawnTimer;
    [SerializeField] float attackPattern2SpawnTimer;
    [SerializeField] float attackPattern3SpawnTimer;
    [SerializeField] float attackPattern4SpawnTimer;
    [SerializeField] float attackPattern5SpawnTimer;
    /// <summary>
    /// Delays in seconds from Start; Start rewrites each one into an absolute time.
    /// </summary>
    [Tooltip("These control when the first unique attack pattern occurs")]
    [SerializeField] float attackPattern1Timer;
    [Tooltip("These control when the first unique attack pattern occurs")]
    [SerializeField] float attackPattern2Timer;
    [Tooltip("These control when the first unique attack pattern occurs")]
    [SerializeField] float attackPattern3Timer;
    [Tooltip("These control when the first unique attack pattern occurs")]
    [SerializeField] float attackPattern4Timer;
    [Tooltip("These control when the first unique attack pattern occurs")]
    [SerializeField] float attackPattern5Timer;
    [SerializeField] UnityEvent attackPattern1;
    [SerializeField] UnityEvent attackPattern2;
    [SerializeField] UnityEvent attackPattern3;
    [SerializeField] UnityEvent attackPattern4;
    [SerializeField] UnityEvent attackPattern5;


    // Start is called before the first frame update
    void Start()
    {

        // Example: a delay of 4 read when Time.time is 2 becomes 6, so the pattern first fires 4
        // seconds later.
        attackPattern1Timer = Time.time + attackPattern1Timer;
        attackPattern2Timer = Time.time + attackPattern2Timer;
        attackPattern3Timer = Time.time + attackPattern3Timer;
        attackPattern4Timer = Time.time + attackPattern4Timer;
        attackPattern5Timer = Time.time + attackPattern5Timer;

    }

    // Update is called once per frame
    void Update()
    {
        AttackPatternTimers();
    }

    /// <summary>
    /// Because the comparison is strictly greater-than, a timer equal to the current time waits a
    /// frame. Timers move only when an AttackPattern method runs, so an event with no such listener
    /// fires every frame.
    /// </summary>
    void AttackPatternTimers()
    {
        if (Time.time > attackPattern1Timer)
        {
            attackPattern1?.Invoke();
        }
        if (Time.time > attackPattern2Timer)
        {
            attackPattern2?.Invoke();
        }
        if (Time.time > attackPattern3Timer)
        {
            attackPattern3?.Invoke();
        }
        if (Time.time > attackPattern4Timer)
        {
            attackPattern4?.Invoke();
        }
        if (Time.time > attackPattern5Timer)
        {
            attackPattern5?.Invoke();
        }
    }


    /// <summary>
    /// All copies in a volley share one prefab, and each is parented to its location and placed
    /// relative to it, so moving or destroying a location carries its projectiles along.
    /// </summary>
    public void AttackPattern1()
    {
        int projectile = Random.Range(0, projectiles.Length);

        for (int i = 0; i < attackPattern1Locations.Length; i++)
        {
            Instantiate(projectiles[projectile],
                attackPattern1Locations[i]);
            // This writes the same value on every pass; an empty array leaves the timer untouched,
            // so the event keeps invoking.
            attackPattern1Timer = Time.time + attackPattern1SpawnTimer;

        }
    }

    /// <summary>
    /// Works like AttackPattern1, using the second location array and interval.
    /// </summary>
    public void AttackPattern2()
    {
        int projectile = Random.Range(0, projectiles.Length);

        for (int i = 0; i < attackPattern2Locations.Length; i++)
        {
            Instantiate(projectiles[projectile],
                attackPattern2Locations[i]);
            attackPattern2Timer = Time.time + attackPattern2SpawnTimer;
        }
    }

    /// <summary>
    /// Works like AttackPattern1, using the third array and interval.
    /// </summary>
    public void AttackPattern3()
    {
        int projectile = Random.Range(0, projectiles.Length);

        for (int i = 0; i < attackPattern3Locations.Length; i++)
        {
            Instantiate(projectiles[projectile],
                attackPattern3Locations[i]);
            attackPattern3Timer = Time.time + attackPattern3SpawnTimer;
        }
    }

    /// <summary>
    /// Works like AttackPattern1, using the fourth array and interval.
    /// </summary>
    public void AttackPattern4()
    {
        int projectile = Random.Range(0, projectiles.Length);

        for (int i = 0; i < attackPattern4Locations.Length; i++)
        {
            Instantiate(projectiles[projectile],
                attackPattern4Locations[i]);
            attackPattern4Timer = Time.time + attackPattern4SpawnTimer;
        }
    }

    /// <summary>
    /// Works like AttackPattern1, using the fifth array and interval.
    /// </summary>
    public void AttackPattern5()
    {
        int projectile = Random.Range(0, projectiles.Length);

        for (int i = 0; i < attackPattern5Locations.Length; i++)
        {
            Instantiate(projectiles[projectile],
                attackPattern5Locations[i]);
            attackPattern5Timer = Time.time + attackPattern5SpawnTimer;
        }
    }
}
