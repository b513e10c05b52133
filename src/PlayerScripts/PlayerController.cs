/*
 * Drives the top-down player. Each frame it reads raw axis input to move the player and turn the
 * sprite, then checks whether the player has died. Lives are an index into playerLivesSprites, set
 * to the last index on wake. Projectiles call SetPlayerLives to take a life and health pickups
 * call AddPlayerLives to give one, and each call toggles the matching sprite and plays a sound.
 * Once lives drop below zero, playerDied fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PlayerScripts{

    /// <summary>
    /// These attributes ensure that the GetComponent calls in Awake find a Rigidbody2D and an
    /// AudioSource.
    /// </summary>
    [RequireComponent (typeof(Rigidbody2D))]
    [RequireComponent (typeof(CircleCollider2D))]
    [RequireComponent (typeof(AudioSource))]

    public class PlayerController : MonoBehaviour
    {
        [SerializeField] float playerSpeed = 7.5f;
        [SerializeField] GameObject[] playerLivesSprites;
        [SerializeField] GameObject[] bloodDecalFX;
        [SerializeField] UnityEvent playerDied;
        [SerializeField] AudioClip deathSoundFX;
        [SerializeField] AudioClip healthSoundFX;
        [SerializeField] Transform playerSprite;
        [SerializeField] GameObject bloodSplatterFX;
        Rigidbody2D playerRigidBody2D;
        AudioSource playerSoundFX;

        /// <summary>
        /// Index of the highest life sprite still shown; below zero means dead.
        /// </summary>
        public int playerLives;

        void Awake()
        {
            playerRigidBody2D = GetComponent<Rigidbody2D>();
            // Zero gravity keeps the body from falling in the top-down view.
            playerRigidBody2D.gravityScale = 0;
            playerSoundFX = GetComponent<AudioSource>();
            // Example: three life sprites give playerLives 2, so the third hit takes it to -1.
            playerLives = playerLivesSprites.Length - 1;
        }


        // Update is called once per frame
        void Update()
        {
            PlayerMovement();
            PlayerDeath();
        }

        void PlayerMovement()
        {
            float horizontalMove = Input.GetAxisRaw("Horizontal");
            float verticalMove = Input.GetAxisRaw("Vertical");

            // Normalizing keeps diagonal speed equal to straight speed. Rotation goes to
            // playerSprite rather than to this transform, so turning the sprite never bends the
            // direction Translate moves in.
            transform.Translate(new Vector2(horizontalMove, verticalMove).normalized * playerSpeed * Time.deltaTime);
            RotationController(horizontalMove, verticalMove);
            
        }

        void PlayerDeath()
        {

            if (GetPlayerLives() < 0)
            {
                // This fires on every frame while lives stay below zero, not just once.
                playerDied?.Invoke();
            }
        }

        /// <summary>
        /// Later checks overwrite earlier ones: the vertical check sets a base facing, the
        /// horizontal check overrides it, and a diagonal overrides both. Example: input (1,1) sets
        /// 0, then -90, then -45 degrees.
        /// </summary>
        void RotationController(float Horizontal, float Vertical)
        {


            if (Vertical == 0 && Horizontal == 0)
            {
                playerSprite.rotation = Quaternion.Euler(0, 0, 0);
            }

            if (Vertical > 0.1)//up
            {
                playerSprite.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if (Vertical < -0.1) //down
            {
                playerSprite.rotation = Quaternion.Euler(0, 0, 180);
            }

            if (Horizontal < -0.1) //left
            {
                playerSprite.rotation = Quaternion.Euler(0, 0, 90);
            }
            else if (Horizontal > 0.1) //right
            {
                playerSprite.rotation = Quaternion.Euler(0, 0, -90);
            }


            // A diagonal needs both axes beyond 0.5; weaker input keeps the horizontal facing.
            if (Vertical > 0.5 && Horizontal > 0.5) //towards up right
            {               
                playerSprite.rotation = Quaternion.Euler(0, 0, -45);
                return;
            }
            else if (Vertical < -0.5 && Horizontal < -0.5) //towards down left
            {              
                playerSprite.rotation = Quaternion.Euler(0, 0, 135);
                return;
            }
            else if (Vertical > 0.5 && Horizontal < -0.5) //towards up left
            {
                playerSprite.rotation = Quaternion.Euler(0, 0, 45);
                return;
            }
            else if(Vertical < -0.5 && Horizontal > 0.5) //towards down right
            {
                playerSprite.rotation = Quaternion.Euler(0, 0, -135);
            }

        }

        /// <summary>
        /// Subtracts the given lives. Below 0 the player is dead and a further hit changes nothing.
        /// </summary>
        public int SetPlayerLives(int lives)
        {
            // Once dead, further hits return early, so no sprite index below zero is touched.
            if (playerLives < 0) return playerLives;
            // The sprite at the current index is hidden before the subtraction: with lives 2 and a
            // hit of 1, sprite 2 goes off and lives becomes 1.
            playerLivesSprites[playerLives].SetActive(false);
            playerSoundFX.clip = deathSoundFX;
            playerSoundFX.volume = 1f;
            playerSoundFX.Play();
            GameObject bloodSplat = Instantiate(bloodSplatterFX, transform.position, Quaternion.identity);
            // The splatter is removed after 3 seconds, while the random decal spawned below is
            // never destroyed here.
            Destroy(bloodSplat, 3);
            Instantiate(bloodDecalFX[Random.Range(0, bloodDecalFX.Length)], bloodSplat.transform.position, Quaternion.identity);
            
            StartCoroutine(PlayerHurtCoroutine());
            
            return playerLives -= lives;
        }

        public int AddPlayerLives(int lives)
        {

            // Below the cap the next sprite up is shown: with three sprites and lives 1, sprite 2
            // turns on and lives becomes 2.
            if (playerLives < playerLivesSprites.Length - 1)
            {
                playerLivesSprites[playerLives + 1].SetActive(true);
                playerSoundFX.clip = healthSoundFX;
                playerSoundFX.volume = 0.25f;
                playerSoundFX.Play();
                return playerLives += lives;
            }
            else
            {
                playerSoundFX.clip = healthSoundFX;
                playerSoundFX.volume = 0.25f;
                playerSoundFX.Play();
                return playerLives = 2;
            }
        }

        public int GetPlayerLives()
        {
            return playerLives;
        }

        /// <summary>
        /// Flickers the sprite off and on three times in 0.15 second steps, about 0.75 seconds in
        /// all. WaitForSeconds uses scaled time, so pausing holds the flicker.
        /// </summary>
        IEnumerator PlayerHurtCoroutine()
        {
            playerSprite.GetComponent<SpriteRenderer>().enabled = false;
            yield return new WaitForSeconds(0.15f);
            playerSprite.GetComponent<SpriteRenderer>().enabled = true;
            yield return new WaitForSeconds(0.15f);
            playerSprite.GetComponent<SpriteRenderer>().enabled = false;
            yield return new WaitForSeconds(0.15f);
            playerSprite.GetComponent<SpriteRenderer>().enabled = true;
            yield return new WaitForSeconds(0.15f);
            playerSprite.GetComponent<SpriteRenderer>().enabled = false;
            yield return new WaitForSeconds(0.15f);
            playerSprite.GetComponent<SpriteRenderer>().enabled = true;
            StopCoroutine(PlayerHurtCoroutine());

        }
    }
}
