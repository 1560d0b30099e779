using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the chosen characters and loads the next scene once activateNextScene is set.
/// </summary>
public class CharacterSelect : MonoBehaviour
{
    public CharacterSelectionManager characterSelectionManager = new CharacterSelectionManager();
    public bool activateNextScene;

    private void Update()
    {
        if (activateNextScene)
        {
            // Cleared first, so the scene is loaded once per request.
            activateNextScene = false;
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }

    /// <summary>
    /// Clears the chosen characters and any pending request, so a new game starts from the selection.
    /// </summary>
    public void Restart()
    {
        characterSelectionManager.Clear();
        activateNextScene = false;
    }
}
