/*
 * Persists twelve key bindings in PlayerPrefs, one string per action holding the KeyCode name. On
 * Awake the bindings are read into the movement, menu, upgrade and rock-destroy components.
 * SaveKeybindings writes them back, and KeybindUI calls it after each rebinding.
 */
using UnityEngine;

public class KeybindLoadSave : MonoBehaviour
{
    public SimplePlayerMovement playerMovement;
    public EnableDisableMenu menuHandler;
    public SSUpgrader upgrader;
    public RockDestroyer rockDestroyer;

    /// <summary>
    /// Loading in Awake replaces whatever keys those components were serialized with, using the
    /// defaults below when nothing is saved, not their inspector values.
    /// </summary>
    void Awake()
    {
        LoadKeybindings();
    }

    public void SaveKeybindings()
    {
        PlayerPrefs.SetString("MoveForward", playerMovement.moveForward.ToString());
        PlayerPrefs.SetString("MoveBackward", playerMovement.moveBackward.ToString());
        PlayerPrefs.SetString("MoveLeft", playerMovement.moveLeft.ToString());
        PlayerPrefs.SetString("MoveRight", playerMovement.moveRight.ToString());
        PlayerPrefs.SetString("MoveUp", playerMovement.moveUp.ToString());
        PlayerPrefs.SetString("MoveDown", playerMovement.moveDown.ToString());
        PlayerPrefs.SetString("RollLeft", playerMovement.rollLeft.ToString());
        PlayerPrefs.SetString("RollRight", playerMovement.rollRight.ToString());
        PlayerPrefs.SetString("MenuKey", menuHandler.menuKey.ToString());
        PlayerPrefs.SetString("UpgradeKey", upgrader.upgradeButton.ToString());
        PlayerPrefs.SetString("RockDestroy", rockDestroyer.destroyRockKey.ToString());
        PlayerPrefs.SetString("Boost", playerMovement.Boost.ToString());
        
        // Save writes to storage at once instead of waiting for the application to exit normally.
        PlayerPrefs.Save();
        Debug.Log("Keybindings saved!");
    }

    public void LoadKeybindings()
    {
        playerMovement.moveForward = LoadKey("MoveForward", KeyCode.W);
        playerMovement.moveBackward = LoadKey("MoveBackward", KeyCode.S);
        playerMovement.moveLeft = LoadKey("MoveLeft", KeyCode.A);
        playerMovement.moveRight = LoadKey("MoveRight", KeyCode.D);
        playerMovement.moveUp = LoadKey("MoveUp", KeyCode.Space);
        playerMovement.moveDown = LoadKey("MoveDown", KeyCode.LeftControl);
        playerMovement.rollLeft = LoadKey("RollLeft", KeyCode.Q);
        playerMovement.rollRight = LoadKey("RollRight", KeyCode.E);
        menuHandler.menuKey = LoadKey("MenuKey", KeyCode.Escape);
        upgrader.upgradeButton = LoadKey("UpgradeKey", KeyCode.U);
        rockDestroyer.destroyRockKey = LoadKey("RockDestroy", KeyCode.Mouse1);
        playerMovement.Boost = LoadKey("Boost", KeyCode.LeftShift);
        
        Debug.Log("Keybindings loaded!");
    }

    private KeyCode LoadKey(string keyName, KeyCode defaultKey)
    {
        // GetString returns the default's name when the key is absent, so a first run yields the
        // default. A stored string that isn't a KeyCode name, such as "Foo", fails TryParse and
        // also yields the default.
        return System.Enum.TryParse(PlayerPrefs.GetString(keyName, defaultKey.ToString()), out KeyCode key) ? key : defaultKey;
    }
}
