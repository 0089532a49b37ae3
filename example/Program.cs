// The host's part, which Unity would do: builds the main game scene in code as its scene file
// would, starts the local text-to-speech replacement, and plays a few seconds of scripted input,
// printing the HUD whenever it changes and the game's log as it goes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VelleLia.Dialogue;
using VelleLia.Dialogue.UI;
using VelleLia.ShatterSystem;

/// <summary>
/// Stands in for the host. Every field is wired through Set before the first Engine.Frame call,
/// because the engine sends Awake and Start only inside Frame. SSUpgrader's Awake, for one, reads
/// shipLevels[0] and would fail on the empty list it starts with.
/// </summary>
public static class Program
{
    /// <summary>
    /// Layer index of every rock node. The destroyer's mask is built from it as 1 &lt;&lt; 8 = 256,
    /// so node layer and mask stay in step.
    /// </summary>
    const int RockLayer = 8;
    /// <summary>
    /// Holds each text made by Hud, in creation order; Play joins their names and texts into one
    /// line.
    /// </summary>
    static readonly List<TMP_Text> hud = new List<TMP_Text>();
    static string shown = "";

    /// <summary>Sets a serialized field, as the scene file does.</summary>
    static T Set<T>(T target, string field, object value)
    {
        // Walks from the runtime type up through every base type with DeclaredOnly, so private
        // fields declared on a base class are reached too. A name no level declares is skipped
        // without error. Returning the target lets calls nest, as in Set(Set(x, a, 1), b, 2).
        for (var t = target.GetType(); t != null; t = t.BaseType)
            t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)?.SetValue(target, value);
        return target;
    }

    static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// The object's name becomes the label in the HUD line: a name of "Rocks:" with text 3 prints
    /// as "Rocks: 3", while an empty name leaves " 3", which Trim turns into "3".
    /// </summary>
    static TMP_Text Hud(string name)
    {
        var text = Add<TextMeshProUGUI>(name);
        hud.Add(text);
        return text;
    }

    static GameObject Cube(string name, Vector3 position)
    {
        var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        (cube.name, cube.transform.position) = (name, position);
        return cube;
    }

    static ShipInfo Level(string name, int level, int cost)
    {
        // Derives the stats from the level: maxPressure is level × 4, and boosters come only above
        // level 1. Scout (1) gets 4 and no boosters; Miner (2) gets 8 with boosters.
        var info = ScriptableObject.CreateInstance<ShipInfo>();
        (info.shipName, info.shipLevel, info.maxPressure, info.shipCost, info.canUseBoosters) = (name, level, level * 4, cost, level > 1);
        return info;
    }

    /// <summary>Holds the keys for the given time, in frames of 1/20 s with real time between them for the HTTP answers.</summary>
    static void Play(float seconds, params KeyCode[] keys)
    {
        // The engine counts a key as newly pressed only when it was not held the frame before, so
        // a key passed here reads as down in the first frame only.
        Engine.held.UnionWith(keys);
        // The frame count is seconds × 20, rounded: 1 s gives 20 frames, 0.5 s gives 10, 1.2 s
        // gives 24 and 0.1 s gives 2.
        for (int i = 0; i < Math.Round(seconds * 20); i++)
        {
            Engine.Frame(0.05f);
            Thread.Sleep(5);
            string now = string.Join(" | ", hud.Select(t => (t.name + " " + t.text).Trim()));
            if (now != shown)
                Console.WriteLine($"[{Time.realtimeSinceStartup:F2}s] HUD: {shown = now}");
        }
        // This changes only held; the engine's previous-frame keys keep these until the next Frame
        // call, so the same key passed straight to the next Play would not count as a new press.
        Engine.held.ExceptWith(keys);
    }

    public static void Main()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "cave-ship-example");
        // Each run starts as a new player.
        Directory.Delete(Application.persistentDataPath, true);
        // Binding port 0 lets the system pick a free loopback port, which is read back and
        // released for the text-to-speech listener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GoogleTtsServer.Start(port);

        // The ship.
        var shipObject = Cube("Ship", Vector3.zero);
        shipObject.tag = "Player";
        shipObject.AddComponent<Rigidbody>().isKinematic = true;
        var movement = shipObject.AddComponent<SimplePlayerMovement>();
        var ship = shipObject.AddComponent<Ship>();
        ship.currentHealth = 100;
        var health = Set(shipObject.AddComponent<HealthAdjuster>(), "ship", ship);
        var rock = Set(Add<Rock>("Rock counter"), "text", Hud("Rocks:"));
        var destroyer = shipObject.AddComponent<RockDestroyer>();
        Set(Set(destroyer, "rockLayer", (LayerMask)(1 << RockLayer)), "rockHandler", rock);
        Set(destroyer, "rockFractures", new GameObject("Rock fractures").transform);
        var upgrader = shipObject.AddComponent<SSUpgrader>();
        Set(Set(upgrader, "ship", ship), "rockHandler", rock);
        // SSUpgrader buys levels by list position, so this order is the upgrade order. Miner costs
        // 6 rocks, and each of the three nodes below gets rocksToGive 3.
        Set(upgrader, "shipLevels", new List<ShipInfo> { Level("Scout", 1, 0), Level("Miner", 2, 6) });
        var keybinds = shipObject.AddComponent<KeybindLoadSave>();

        // The rock nodes, a depth zone and a hazard ahead of the ship.
        foreach (var position in new[] { new Vector3(-1.5f, 0, 9), new Vector3(1.5f, 0, 9), new Vector3(0, 1.5f, 9) })
        {
            var node = Cube("Rock node", position);
            node.layer = RockLayer;
            node.AddComponent<RockNode>().rocksToGive = 3;
            Set(Set(node.AddComponent<ShatterSystem>(), "shardDestructionMinimumTime", 1f), "shardDestructionMaximumTime", 2f);
            node.AddComponent<RockEnablerDisabler>();
        }
        var zone = Cube("Depth zone", new Vector3(0, 0, 3));
        zone.GetComponent<BoxCollider>().isTrigger = true;
        Set(Set(Set(zone.AddComponent<SSDistUpdater>(), "distance", 120), "pressure", 3), "ship", ship);
        Set(Set(Cube("Hazard", new Vector3(0, 0, 11)).AddComponent<ExamplePlayerDamage>(), "healthAdjuster", health), "hitDamage", 10);

        // The HUD and the dialogue.
        Set(Set(Add<HealthUI>("Health HUD"), "ship", ship), "healthText", Hud(""));
        Set(Set(Set(Add<SSUIUpdater>("Depth HUD"), "ship", ship), "distText", Hud("")), "pressText", Hud(""));
        Add<FPSCounter>("FPS HUD").fpsText = Hud("");
        var dialogue = Add<Dialogue>("Dialogue");
        Set(Set(dialogue, "minTime", 2.5f), "maxTime", 3f);
        Set(dialogue, "badDialogue", new List<string> { "Those rocks will not mine themselves." });
        Set(dialogue, "midDialogue", new List<string> { "Steady work, keep going." });
        Set(dialogue, "goodDialogue", new List<string> { "Great haul, pilot!" });
        Set(dialogue.gameObject.AddComponent<PlaytimeTracker>(), "rockHandler", rock);
        Set(Set(Add<PerfRateUIUpdater>("Rate HUD"), "dialogue", dialogue), "text", Hud(""));
        var tts = Add<GoogleCloudTTS>("Voice");
        tts.audioSource = tts.gameObject.AddComponent<AudioSource>();
        // The endpoint uses the probed port and the one path the local replacement answers.
        tts.endpoint = $"http://127.0.0.1:{port}/v1/text:synthesize";
        var box = new GameObject("Dialogue box");
        var talk = Set(Set(Add<DialogueUIHandler>("Dialogue UI"), "dialogueHandler", dialogue), "speakTTS", tts);
        Set(Set(talk, "dialogueText", Hud("")), "dialogueObject", box);

        // The pause menu.
        var menu = new GameObject("Menu");
        var tabs = menu.AddComponent<ButtonScript>();
        // Field names are built from the tab names, so "Audio" fills AudioButton and AudioPanel;
        // Set silently skips any name that matches no field.
        foreach (var tab in new[] { "General", "Audio", "Video", "Keybinds" })
        {
            Set(tabs, tab + "Button", Add<Button>(tab + " button"));
            var panel = new GameObject(tab + " panel");
            panel.transform.parent = menu.transform;
            Set(tabs, tab + "Panel", panel);
        }
        Set(tabs, "GamePanel", new GameObject("Game panel"));
        var keybindUI = Add<KeybindScript>("Keybinds").gameObject.AddComponent<KeybindUI>();
        foreach (var label in new[] { "Forward", "Back", "Left", "Right", "Up", "Down", "RollLeft", "RollRight", "Menu", "Upgrade", "RockDestroy", "Boost" })
            Set(keybindUI, label + "KeybindText", Add<TextMeshProUGUI>(label));
        var pause = Add<EnableDisableMenu>("Pause");
        Set(Set(pause, "menuObject", menu), "mouseHandler", pause.gameObject.AddComponent<MouseScript>());
        menu.SetActive(false);
        (keybinds.playerMovement, keybinds.menuHandler, keybinds.upgrader, keybinds.rockDestroyer) = (movement, pause, upgrader, destroyer);
        (keybindUI.playerMovement, keybindUI.menuHandler, keybindUI.upgrader, keybindUI.rockDestroyer) = (movement, pause, upgrader, destroyer);
        var general = Add<GeneralScript>("General");

        Console.WriteLine("-- fly forward through the depth zone");
        Play(1f, KeyCode.W);
        Console.WriteLine("-- mine the rocks ahead");
        Play(0.5f, KeyCode.Mouse1);
        Console.WriteLine("-- upgrade");
        Play(0.5f, KeyCode.U);
        Console.WriteLine("-- fly into the hazard");
        Play(1.2f, KeyCode.W);
        Console.WriteLine("-- wait for the dialogue");
        // Waits at most 40 rounds of 0.1 s, 4 s of frames in all, and stops as soon as the audio
        // source plays.
        for (int i = 0; i < 40 && !tts.audioSource.isPlaying; i++)
            Play(0.1f);
        Console.WriteLine("-- open the menu, show the keybinds tab, close it");
        Play(0.2f, KeyCode.Escape);
        Console.WriteLine($"menu open: {menu.activeSelf}, cursor {Cursor.lockState}, time scale {Time.timeScale}");
        tabs.EnablePanel("Keybinds");
        // This stretch with no keys also clears Escape from the engine's previous-frame keys, so
        // the next Escape counts as a new press.
        Play(0.2f);
        // Reads the private field by reflection; if the field is missing, GetField returns null
        // and this line throws.
        Console.WriteLine(((TMP_Text)typeof(KeybindUI).GetField("UpgradeKeybindText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(keybindUI)).text);
        Play(0.2f, KeyCode.Escape);
        Console.WriteLine($"menu open: {menu.activeSelf}, cursor {Cursor.lockState}, time scale {Time.timeScale}");
        Console.WriteLine("-- quit");
        general.QuitGame();
        Console.WriteLine($"quit: {Engine.quit}, rocks saved: {PlayerPrefs.GetInt("NodesKilled")}");
    }
}
