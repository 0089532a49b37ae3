/*
 * Checks ship flight, the pause menu, the settings tabs, quitting and keybinds by building
 * components with the Scene helpers Add and Set, advancing time with Engine.Frame or Press, and
 * asserting on positions, cursor state, panel and button state, PlayerPrefs and label text.
 * Keybinds wires one movement, menu, upgrader and rock-destroyer component into both a
 * KeybindLoadSave store and a KeybindUI, so that stored keys can be traced to both. Values read
 * from PlayerPrefs after Engine.Reset are expected to have survived the reset.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShipControlTests : Scene
{
    [Fact]
    public void J1_FliesAlongItsOwnAxesBoostsRollsAndTurns()
    {
        var ship = Add<SimplePlayerMovement>().transform;
        Engine.Frame();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Engine.held.Add(KeyCode.W);
        Engine.Frame(0.5f);
        // Holding W for half a second moves 2.5 units along the ship's own forward axis.
        Assert.Equal(new Vector3(0, 0, 2.5f), ship.position);
        Engine.held.Add(KeyCode.LeftAlt);
        // With LeftAlt also held, the same half second adds 5 units, twice the unboosted distance,
        // so z goes from 2.5 to 7.5.
        Engine.Frame(0.5f);
        Assert.Equal(new Vector3(0, 0, 7.5f), ship.position);

        Engine.held.Clear();
        Engine.axes["Mouse X"] = 45;
        // This mouse turn alone moves nothing. The next half second of W moves along +x, which
        // shows that forward now points along world x.
        Engine.Frame(0.5f);
        Engine.axes.Clear();
        Engine.held.Add(KeyCode.W);
        Engine.Frame(0.5f);
        Assert.Equal(new Vector3(2.5f, 0, 7.5f), ship.position);

        Engine.held.Clear();
        Engine.held.Add(KeyCode.Q);
        Engine.axes["Mouse Y"] = 100;
        // Q together with vertical mouse input changes pitch and roll in one frame. Yaw stays at
        // the 90 degrees from the earlier turn, and each angle is compared to 2 decimal places.
        Engine.Frame(0.5f);
        Assert.Equal(315, ship.eulerAngles.x, 2);
        Assert.Equal(90, ship.eulerAngles.y, 2);
        Assert.Equal(50, ship.eulerAngles.z, 2);
    }

    [Fact]
    public void J2_MenuKeyOpensAndClosesTheMenu()
    {
        var menu = new GameObject("Menu");
        menu.SetActive(false);
        var toggle = Add<EnableDisableMenu>();
        // Set assigns fields by name, so the toggle reaches the menu object and a MouseScript on
        // its own object.
        Set(toggle, "menuObject", menu);
        Set(toggle, "mouseHandler", toggle.gameObject.AddComponent<MouseScript>());

        // The first Escape opens the menu, frees a visible, confined cursor and sets timeScale to
        // 0. The second Escape reverses all three.
        Press(KeyCode.Escape);
        Assert.True(menu.activeSelf);
        Assert.Equal((CursorLockMode.Confined, true, 0f), (Cursor.lockState, Cursor.visible, Time.timeScale));
        Press(KeyCode.Escape);
        Assert.False(menu.activeSelf);
        Assert.Equal((CursorLockMode.Locked, false, 1f), (Cursor.lockState, Cursor.visible, Time.timeScale));
    }

    [Fact]
    public void J3_OneTabOpensAnUnknownNameClosesAllAndQuitSavesTheRocks()
    {
        var tabs = Add<ButtonScript>();
        foreach (var name in new[] { "General", "Audio", "Video", "Keybinds" })
        {
            Set(tabs, name + "Button", Add<Button>());
            Set(tabs, name + "Panel", new GameObject(name));
        }
        Set(tabs, "GamePanel", new GameObject("Game"));

        // Opening a tab activates its panel and disables its own button. Every other tab gets its
        // panel hidden and its button left clickable.
        tabs.EnablePanel("Audio");
        Assert.True(((GameObject)Get(tabs, "AudioPanel")).activeSelf);
        Assert.False(((Button)Get(tabs, "AudioButton")).interactable);
        Assert.False(((GameObject)Get(tabs, "GeneralPanel")).activeSelf);
        Assert.True(((Button)Get(tabs, "GeneralButton")).interactable);
        // A name that matches no tab closes every tab panel, re-enables every button and shows the
        // game panel.
        tabs.EnablePanel("Sound");
        Assert.False(((GameObject)Get(tabs, "AudioPanel")).activeSelf);
        Assert.True(((Button)Get(tabs, "AudioButton")).interactable);
        Assert.True(((GameObject)Get(tabs, "GamePanel")).activeSelf);

        var rock = Set(Add<Rock>(), "text", Text());
        // One frame lets the rock counter start up before its count is overwritten.
        Engine.Frame();
        rock.nodesRemoved = 7;
        // QuitGame flags Engine.quit and stores the rock count under "NodesKilled", where it can
        // still be read after the reset.
        Add<GeneralScript>().QuitGame();
        Assert.True(Engine.quit);
        Engine.Reset();
        Assert.Equal(7, PlayerPrefs.GetInt("NodesKilled"));
    }

    /// <summary>The player's keybind objects, as the game scene wires them.</summary>
    protected static (KeybindLoadSave, KeybindUI) Keybinds()
    {
        var ship = Add<SimplePlayerMovement>();
        var store = ship.gameObject.AddComponent<KeybindLoadSave>();
        store.playerMovement = ship;
        store.menuHandler = Add<EnableDisableMenu>();
        store.upgrader = Add<SSUpgrader>();
        store.rockDestroyer = Add<RockDestroyer>();
        var ui = Add<KeybindScript>().gameObject.AddComponent<KeybindUI>();
        (ui.playerMovement, ui.menuHandler, ui.upgrader, ui.rockDestroyer) = (ship, store.menuHandler, store.upgrader, store.rockDestroyer);
        // Each of these twelve labels must match a "<label>KeybindText" field on KeybindUI.
        foreach (var label in new[] { "Forward", "Back", "Left", "Right", "Up", "Down", "RollLeft", "RollRight", "Menu", "Upgrade", "RockDestroy", "Boost" })
            Set(ui, label + "KeybindText", Text());
        return (store, ui);
    }

    [Fact]
    public void J4_LoadsStoredKeysFallsBackShowsAndSavesThem()
    {
        // A stored key loads as given, and a stored name that is not a KeyCode falls back to the
        // default. A key with no stored value, such as moveUp, keeps Space.
        PlayerPrefs.SetString("MoveForward", "K");
        PlayerPrefs.SetString("MenuKey", "NotAKey");
        var (store, ui) = Keybinds();
        Engine.Frame();

        Assert.Equal(KeyCode.K, store.playerMovement.moveForward);
        Assert.Equal(KeyCode.Escape, store.menuHandler.menuKey);
        Assert.Equal(KeyCode.Space, store.playerMovement.moveUp);
        Assert.Equal("FORWARD KEY: K", ((TMP_Text)Get(ui, "ForwardKeybindText")).text);
        Assert.Equal("MENU KEY: Escape", ((TMP_Text)Get(ui, "MenuKeybindText")).text);
        Assert.Equal("UPGRADE KEY: U", ((TMP_Text)Get(ui, "UpgradeKeybindText")).text);

        // Saving writes every bound key, including the Escape fallback, and not only the key that
        // changed.
        store.upgrader.upgradeButton = KeyCode.Y;
        store.SaveKeybindings();
        Engine.Reset();
        Assert.Equal("Y", PlayerPrefs.GetString("UpgradeKey"));
        Assert.Equal("Escape", PlayerPrefs.GetString("MenuKey"));
    }

    [Fact]
    public void J4_ARebindIsSavedOnceTheNewKeyIsPressed()
    {
        var (_, ui) = Keybinds();
        Engine.Frame();
        // After the rebind starts, the next key pressed becomes the binding, with no explicit
        // SaveKeybindings call.
        ui.ChangeRockDestroyKeybind();
        Press(KeyCode.F);
        Assert.Equal("DESTROY ROCK KEY: F", ((TMP_Text)Get(ui, "RockDestroyKeybindText")).text);

        Engine.Reset();
        // A fresh set of objects after the reset loads F, which shows that the rebind was already
        // stored.
        var (next, _) = Keybinds();
        Engine.Frame();
        Assert.Equal(KeyCode.F, next.rockDestroyer.destroyRockKey);
    }
}
