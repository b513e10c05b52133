/*
 * Carries the final score and time from GameScene to LoseScene through static fields. In GameScene
 * the instance finds the TimeCounter, clears the statics and survives scene loads.
 * InitializeScoreStatic then copies the score and time, loads LoseScene and destroys itself, and
 * the LoseScene instance's Start writes the statics into its text fields.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

namespace WorldScripts
{
    public class SaveScore : MonoBehaviour
    {
        /// <summary>
        /// Static, so the value outlives this object's destruction and the LoseScene instance can
        /// read it.
        /// </summary>
        public static int currentScore;
        public static string currentTime;
        TimeCounter scoreScript;
        [SerializeField] TextMeshProUGUI finalScoreText;
        [SerializeField] TextMeshProUGUI finalTimeText;

        // Start is called before the first frame update
        void Start()
        {
            
            if (SceneManager.GetActiveScene().name == "GameScene")
            {
                scoreScript = FindObjectOfType<TimeCounter>();
                currentScore = 0;
                currentTime = "NULL";
                DontDestroyOnLoad(gameObject);
            }
            else if (SceneManager.GetActiveScene().name == "LoseScene")
            {
                finalScoreText.text =  "Final Score: " + currentScore.ToString();
                finalTimeText.text = "Final Time: " + currentTime;
            }
        }



        public void InitializeScoreStatic()
        {
            
            currentScore = scoreScript.GetScore();
            currentTime = scoreScript.GetTime();
            SceneManager.LoadScene("LoseScene");            
            Destroy(gameObject);
        }
    }
}
