/*
 * Loads a scene through Addressables by its address and logs whether the load succeeded.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.ResourceProviders;

public class SceneLoader : MonoBehaviour
{
    [SerializeField] private string sceneAddress = "MyScene"; // Replace with your scene address
    
    public void LoadScene() {
        // The load is asynchronous; OnSceneLoaded runs when the handle completes.
        Addressables.LoadSceneAsync(sceneAddress).Completed += OnSceneLoaded;
    }

    void OnSceneLoaded(AsyncOperationHandle<SceneInstance> handle)
    {
        // Any status other than Succeeded goes to the error log.
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            Debug.Log("Scene loaded successfully!");
        }
        else
        {
            Debug.LogError("Failed to load scene.");
        }
    }
}
