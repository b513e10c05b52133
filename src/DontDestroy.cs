/*
 * Keeps this object alive across scene loads, destroys one object tagged Script when more than one
 * exists, and destroys itself once GameScene becomes active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DontDestroy : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        GameObject[] GameObjects = GameObject.FindGameObjectsWithTag("Script");

        if(GameObjects.Length > 1)
        {
            Destroy(GameObjects[1]);
        }

    }

    void Update()
    {
        if(SceneManager.GetActiveScene().name == "GameScene")
        {
            Destroy(gameObject);
        }
    }
}
