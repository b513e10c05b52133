/*
 * Fires projectiles at the player and runs five timed volley patterns. Once its interval has
 * passed, a basic shot is aimed at the player from a random point on the top or bottom edge. After
 * that, each pattern's UnityEvent is invoked whenever the current time is past that pattern's
 * timer. AttackPattern1 to 5 each spawn one randomly chosen prefab at every transform in their
 * location array, then push their own timer forward by the pattern's interval.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProjectileSpawner : MonoBehaviour
{
    [SerializeField] GameObject[] projectiles;
    [SerializeField] Transform[] attackPattern1Locations;
    [SerializeField] Transform[] attackPattern2Locations;
    [SerializeField] Transform[] attackPattern3Locations;
    [SerializeField] Transform[] attackPattern4Locations;
    [SerializeField] Transform[] attackPattern5Locations;
    [SerializeField] Transform player;
    /// <summary>
    /// Absolute time of the next basic shot; starting at zero fires the first shot on the first
    /// frame.
    /// </summary>
    float basicAttackTimer;
    [SerializeField] float basicAttackSpawnTimer;
    [SerializeField] float attackPattern1SpawnTimer;
    [SerializeField] float attackPattern2SpawnTimer;
    [SerializeField] float attackPattern3SpawnTimer;
    [SerializeField] float attackPattern4SpawnTimer;
    [SerializeField] float attackPattern5SpawnTimer;
    /// <summary>
    /// Entered in the Inspector as delays in seconds; Start turns each into an absolute time.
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

        // Example: a delay of 20 read when Time.time is 0.5 becomes 20.5.
        attackPattern1Timer = Time.time + attackPattern1Timer;
        attackPattern2Timer = Time.time + attackPattern2Timer;
        attackPattern3Timer = Time.time + attackPattern3Timer;
        attackPattern4Timer = Time.time + attackPattern4Timer;
        attackPattern5Timer = Time.time + attackPattern5Timer;

    }

    // Update is called once per frame
    void Update()
    {
        InstantiateProjectile();
        AttackPatternTimers();   
    }


    void InstantiateProjectile()
    {
        if(Time.time >= basicAttackTimer)
        {
            RandomizeLocation();
            // The difference points from the player to the spawner, and adding 90 degrees turns
            // the object's local up axis the opposite way, toward the player. Example: spawner at
            // (0,10) and player at (0,0) give angle 90 and rotation 180, so local up points down
            // at the player.
            float difX = transform.position.x - player.position.x;
            float difY = transform.position.y - player.position.y;

            float angle = Mathf.Atan2(difY, difX) * Mathf.Rad2Deg;

            transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);

            // The projectile copies this rotation, and ProjectileMovement translates in local
            // space, so its move direction is measured in this aimed frame.
            Instantiate(projectiles[Random.Range(0, projectiles.Length)],
                transform.position,
                transform.rotation);
            basicAttackTimer = Time.time + basicAttackSpawnTimer;
        }
    }


    void RandomizeLocation()
    {
        // y is either -10 or 10, because the integer Range excludes its maximum; x is anywhere
        // from -10 to 10.
        float[] EndOfScreen = { -10f, 10f };
        int randomNumber = Random.Range(0, EndOfScreen.Length);

        Vector2 position = new Vector2(Random.Range(-10f, 10f),
                                     EndOfScreen[randomNumber]);

        transform.position = position;
    }

    /// <summary>
    /// Nothing here advances the timers; only the AttackPattern methods do, so an event keeps
    /// firing every frame until a listener moves its timer.
    /// </summary>
    void AttackPatternTimers()
    {
        if(Time.time > attackPattern1Timer)
        {
            attackPattern1?.Invoke();
        }
        if(Time.time > attackPattern2Timer)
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
    /// One prefab is picked for the whole volley, and each copy is parented to its location
    /// transform and placed relative to it. An empty location array spawns nothing and leaves the
    /// timer unchanged.
    /// </summary>
    public void AttackPattern1()
    {
        int projectile = Random.Range(0, projectiles.Length);

        for (int i = 0; i < attackPattern1Locations.Length; i++)
        {
            Instantiate(projectiles[projectile],
                attackPattern1Locations[i]);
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
    /// Works like AttackPattern1, using the third location array and interval.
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
    /// Works like AttackPattern1, using the fourth location array and interval.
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
    /// Works like AttackPattern1, using the fifth location array and interval.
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
