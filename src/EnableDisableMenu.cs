/*
 * Toggles a pause menu on a key press: opening shows it, frees the cursor and freezes time;
 * closing reverses all three.
 */
using UnityEngine;

public class EnableDisableMenu : MonoBehaviour
{
    private bool isMenuOpen;
    public KeyCode menuKey = KeyCode.Escape;

    [SerializeField] private GameObject menuObject;
    [SerializeField] private MouseScript mouseHandler;

    void Update()
    {
        if (Input.GetKeyDown(menuKey))
        {
            ToggleMenu();
        }
    }

    void ToggleMenu()
    {
        isMenuOpen = !isMenuOpen;
        menuObject.SetActive(isMenuOpen);
        
        if (isMenuOpen)
        {
            mouseHandler.UnlockMouse();
            // Update and key input keep running at a time scale of 0, so the menu key can still
            // close the menu.
            Time.timeScale = 0;
        }
        else
        {
            mouseHandler.LockMouse();
            Time.timeScale = 1;
        }
    }
}
