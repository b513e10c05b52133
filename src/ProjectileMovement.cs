using UnityEngine;

public class ProjectileMovement : MonoBehaviour
{
    [SerializeField] float projectileSpeed;
    [SerializeField] Vector2 projectileMoveDirection;
    
    // Start is called before the first frame update
    void Start()
    {

        // Each projectile removes itself after 10 seconds, whether or not it hits anything.
        Destroy(gameObject, 10f);

    }

    // Update is called once per frame
    void Update()
    {
        // Translate moves in local space, so the rotation given at spawn sets the real heading.
        transform.Translate(projectileMoveDirection * projectileSpeed * Time.deltaTime);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // SetPlayerLives subtracts, so passing 1 takes away one life.
            collision.GetComponent<PlayerScripts.PlayerController>().SetPlayerLives(1);
            Destroy(gameObject);
        }
        
    }

}
