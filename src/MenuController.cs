/*
 * Button handlers that reset the time scale before loading a scene by build index, or quit the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public void ChangeScene(int SceneIndex)
    {
        Time.timeScale = 1; 
        SceneManager.LoadSceneAsync(SceneIndex);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
