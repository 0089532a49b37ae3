/*
 * Locks the cursor on Awake; the pause menu calls the two methods to free or relock it.
 */
using UnityEngine;

public class MouseScript : MonoBehaviour
{
    private bool menuCheck;

    public void Awake()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void UnlockMouse()
    {
        // Confined keeps the pointer inside the window.
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = true;
    }

    public void LockMouse()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
