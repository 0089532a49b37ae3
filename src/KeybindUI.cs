/*
 * Shows every current key binding as text and lets the player rebind each one. Each Change method
 * starts a capture on the KeybindScript attached to this GameObject. When a key is pressed, the
 * callback writes it straight into the owning component's field and saves all bindings through
 * KeybindLoadSave. Update rereads those fields every frame, so the labels follow any change,
 * whether it comes from a rebind or from loading.
 */
using TMPro;
using UnityEngine;

public class KeybindUI : MonoBehaviour
{
    public SimplePlayerMovement playerMovement;
    public EnableDisableMenu menuHandler;
    public SSUpgrader upgrader;
    /// <summary>
    /// This field is not serialized. Awake fills it from the same GameObject, so a KeybindScript
    /// must sit beside this component or every Change method throws.
    /// </summary>
    KeybindScript keybindManager;
    public RockDestroyer rockDestroyer;

    [Header("Text")]
    [SerializeField] private TMP_Text ForwardKeybindText;
    [SerializeField] private TMP_Text BackKeybindText;
    [SerializeField] private TMP_Text LeftKeybindText;
    [SerializeField] private TMP_Text RightKeybindText;
    [SerializeField] private TMP_Text UpKeybindText;
    [SerializeField] private TMP_Text DownKeybindText;
    [SerializeField] private TMP_Text RollLeftKeybindText;
    [SerializeField] private TMP_Text RollRightKeybindText;
    [SerializeField] private TMP_Text MenuKeybindText;
    [SerializeField] private TMP_Text UpgradeKeybindText;
    [SerializeField] private TMP_Text RockDestroyKeybindText;
    [SerializeField] private TMP_Text BoostKeybindText;

    void Awake()
    {
        keybindManager = GetComponent<KeybindScript>();
    }

    /// <summary>
    /// Enum values concatenate as their names, so a forward key of W shows "FORWARD KEY: W".
    /// </summary>
    void Update()
    {
        ForwardKeybindText.text = "FORWARD KEY: " + playerMovement.moveForward;
        BackKeybindText.text = "BACKWARD KEY: " + playerMovement.moveBackward;
        LeftKeybindText.text = "LEFT KEY: " + playerMovement.moveLeft;
        RightKeybindText.text = "RIGHT KEY: " + playerMovement.moveRight;
        UpKeybindText.text = "UP KEY: " + playerMovement.moveUp;
        DownKeybindText.text = "DOWN KEY: " + playerMovement.moveDown;
        RollLeftKeybindText.text = "ROLL LEFT KEY: " + playerMovement.rollLeft;
        RollRightKeybindText.text = "ROLL RIGHT KEY: " + playerMovement.rollRight;
        MenuKeybindText.text = "MENU KEY: " + menuHandler.menuKey;
        UpgradeKeybindText.text = "UPGRADE KEY: " + upgrader.upgradeButton;
        RockDestroyKeybindText.text = "DESTROY ROCK KEY: " + rockDestroyer.destroyRockKey;
        BoostKeybindText.text = "BOOST KEY: " + playerMovement.Boost;
    }

    public void ChangeMoveForwardKeybind()
    {
        // Rebinding completes on a later frame, so the save runs in the callback, once the new key
        // is set. FindObjectOfType searches the scene on each call and throws if no
        // KeybindLoadSave exists.
        keybindManager.StartRebinding(newKey => { playerMovement.moveForward = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    /// <summary>
    /// Each method below follows the forward case and differs only in the field it sets. Nothing
    /// compares the new key with other bindings, so two actions can end up sharing one key.
    /// </summary>
    public void ChangeMoveBackwardKeybind()
    {
        keybindManager.StartRebinding(newKey => { playerMovement.moveBackward = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeMoveLeftKeybind()
    {
        keybindManager.StartRebinding(newKey => { playerMovement.moveLeft = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeMoveRightKeybind()
    {
        keybindManager.StartRebinding(newKey => { playerMovement.moveRight = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeMoveUpKeybind()
    {
        keybindManager.StartRebinding(newKey => { playerMovement.moveUp = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeMoveDownKeybind()
    {
        keybindManager.StartRebinding(newKey => { playerMovement.moveDown = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeRollLeftKeybind()
    {
        keybindManager.StartRebinding(newKey => { playerMovement.rollLeft = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeRollRightKeybind()
    {
        keybindManager.StartRebinding(newKey => { playerMovement.rollRight = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    /// <summary>
    /// If a capture is already running, this call does nothing and the upgrade key stays unchanged.
    /// </summary>
    public void ChangeUpgradeKeybind()
    {
        keybindManager.StartRebinding(newKey => { upgrader.upgradeButton = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    /// <summary>
    /// A new menu key takes effect at once, since EnableDisableMenu reads menuKey on each Update.
    /// </summary>
    public void ChangeMenuKeybind()
    {
        keybindManager.StartRebinding(newKey => { menuHandler.menuKey = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeRockDestroyKeybind()
    {
        // Mouse buttons can be captured here too, since KeybindScript scans all KeyCode values;
        // this action's default is Mouse1.
        keybindManager.StartRebinding(newKey => { rockDestroyer.destroyRockKey = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }

    public void ChangeBoostKeybind()
    {
        // Each callback saves all twelve bindings, not only the one that changed.
        keybindManager.StartRebinding(newKey => { playerMovement.Boost = newKey; FindObjectOfType<KeybindLoadSave>().SaveKeybindings(); });
    }
}
