/*
 * Toggles a pause panel with the Cancel button and freezes scaled time while the panel shows.
 * ResumeMethod gives a UI button the same unpause path.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
    [SerializeField] GameObject pausePanel;
    bool pausePanelActive = false;


    // Start is called before the first frame update
    void Start()
    {
        pausePanel.SetActive(false);
        // Time scale is global and outlives scene loads, so it is reset here in case the previous
        // scene was left paused.
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        PauseMethod();
    }


    public void ResumeMethod()
    {
        Time.timeScale = 1;
        pausePanelActive = false;
        pausePanel.SetActive(pausePanelActive);
    }

    void PauseMethod()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            if (pausePanelActive)
            {
                pausePanelActive = false;
                Time.timeScale = 1;
            }
            else
            {
                pausePanelActive = true;
                Time.timeScale = 0;
            }

            pausePanel.SetActive(pausePanelActive);
        }
    }
}
