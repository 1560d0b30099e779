using UnityEngine;

/// <summary>
/// Resumes the game and hides the pause menu.
/// </summary>
public class PauseMenuController : MonoBehaviour
{
    public GameObject pauseMenu;

    public void UnPause()
    {
        Time.timeScale = 1.0f;
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(false);
        }
    }
}
