/*
 * Loads the scene named in the inspector, replacing the scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TeleportScene : MonoBehaviour
{
    [SerializeField] private string sceneName;
    
    public void Load()
    {
        SceneManager.LoadScene(sceneName);
    }
}
