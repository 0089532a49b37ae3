/*
 * Loads any scene by name, replacing the scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuTeleporter : MonoBehaviour
{
    public void TeleportToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
