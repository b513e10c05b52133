/*
 * Trigger pickup that gives the entering Player-tagged object one life, then removes itself.
 */
using UnityEngine;

public class HealthIncrease : MonoBehaviour
{


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.GetComponent<PlayerScripts.PlayerController>().AddPlayerLives(1);
            Destroy(gameObject);
        }

    }
}
