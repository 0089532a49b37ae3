/*
 * Exposes a public method that quits the application; the editor ignores the call.
 */
using UnityEngine;

public class GeneralScript : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }
}
