/*
 * Counts play time as minutes and seconds along with a score, and writes both to text fields every
 * frame. The score gains 5 every five seconds and 10 at each full minute.
 */
using UnityEngine;
using TMPro;


public class TimeCounter : MonoBehaviour
{
    float seconds;
    float scoretimer = 5f;
    int minutes;
    [SerializeField] TextMeshProUGUI timerCounter;

    int score;
    [SerializeField] TextMeshProUGUI scoreCounter;





    // Start is called before the first frame update
    void Start()
    {
        ScoreReset();
    }

    // Update is called once per frame
    void Update()
    {
        // Order matters: at a minute rollover, seconds resets and scoretimer becomes 5 before
        // ScoreUpdating runs, so second 60 earns the 10 bonus rather than another 5.
        MinutesAndSeconds();
        ScoreUpdating();
    }

    void MinutesAndSeconds()
    {
        seconds += Time.deltaTime;
        if (seconds >= 60)
        {
            seconds = 0;
            minutes++;
            score += 10;
            scoretimer = seconds + 5;
        }
        timerCounter.text = minutes.ToString("00") + ":" + seconds.ToString("00.#0");
    }

    void ScoreUpdating()
    {
        if (seconds >= scoretimer)
        {
            score += 5;
            // The next threshold counts from the actual seconds value, so frame overshoot carries
            // over: reaching 5.02 sets it to 10.02.
            scoretimer = seconds + 5;
        }
        scoreCounter.text = score.ToString("Score: 00");
    }

    void ScoreReset()
    {
        if(seconds > 0 && minutes > 0)
        {
            seconds = 0;
            minutes = 0;
        }
        if (score > 0)
        {
            score = 0;
        }
    }

    public int GetScore()
    {
        return score;
    }

    public int SetScore(int scoreIncrease)
    {
        return score += scoreIncrease;
    }

    public string GetTime()
    {
        return minutes.ToString("#0") + ":" + seconds.ToString("#0.00");
    }
}
