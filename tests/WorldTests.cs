/*
 * Tests world interactions through physics overlap: PlayerShip puts a tagged cube with a Rigidbody
 * at z = 10, and MoveTo teleports it to z = 0 onto objects at the origin, then runs a frame so
 * contact events fire. These cover damage with a cooldown, depth zones feeding the HUD, a female
 * SpeechSynthesizer voice and a render pass that draws only the UI layer.
 */
using System.IO;
using System.Speech.Synthesis;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests : Scene
{
    static Ship PlayerShip()
    {
        var ship = GameObject.CreatePrimitive(PrimitiveType.Cube).AddComponent<Ship>();
        (ship.tag, ship.currentHealth) = ("Player", 100);
        ship.gameObject.AddComponent<Rigidbody>();
        ship.transform.position = new Vector3(0, 0, 10);
        return ship;
    }

    static void MoveTo(Component c, float z)
    {
        c.transform.position = new Vector3(0, 0, z);
        Engine.Frame();
    }

    [Fact]
    public void J10_AHitOnThePlayerTakesHealthOnceEveryThreeSeconds()
    {
        var ship = PlayerShip();
        var health = Set(ship.gameObject.AddComponent<HealthAdjuster>(), "ship", ship);
        var hud = Text();
        Set(Set(Add<HealthUI>(), "ship", ship), "healthText", hud);
        var hazard = GameObject.CreatePrimitive(PrimitiveType.Cube).AddComponent<ExamplePlayerDamage>();
        Set(Set(hazard, "healthAdjuster", health), "hitDamage", 10);
        Engine.Frame();

        MoveTo(ship, 0);
        // The first overlap takes the 10 hit damage from 100, and the HUD shows 90.
        Assert.Equal("SHIP HEALTH: 90", hud.text);
        MoveTo(ship, 10);
        // Leaving and re-entering at once does no further damage.
        MoveTo(ship, 0);
        Assert.Equal(90, ship.currentHealth);
        MoveTo(ship, 10);
        Engine.Run(3f);
        MoveTo(ship, 0);
        // After 3 s the next entry hits again. The extra frame lets the HUD pick up the new health
        // before the check.
        Engine.Frame();
        Assert.Equal("SHIP HEALTH: 80", hud.text);

        MoveTo(ship, 10);
        Engine.Run(3f);
        var other = PlayerShip();
        other.tag = "Untagged";
        // A ship without the "Player" tag entering the hazard leaves the player's health at 80.
        MoveTo(other, 0);
        Assert.Equal(80, ship.currentHealth);
    }

    [Fact]
    public void J11_EnteringADepthZoneSetsDistanceAndPressureOnTheHud()
    {
        var ship = PlayerShip();
        var zone = GameObject.CreatePrimitive(PrimitiveType.Cube).AddComponent<SSDistUpdater>();
        // The zone's collider is a trigger, so the ship passes through it and fires entry events.
        zone.GetComponent<BoxCollider>().isTrigger = true;
        Set(Set(Set(zone, "ship", ship), "distance", 120), "pressure", 3);
        var (dist, press) = (Text(), Text());
        Set(Set(Set(Add<SSUIUpdater>(), "ship", ship), "distText", dist), "pressText", press);
        Engine.Frame();
        // Before any zone is entered, the HUD reads a distance of 0.
        Assert.Equal("Distance: 0m", dist.text);

        MoveTo(ship, 0);
        Engine.Frame();
        Assert.Equal(("Distance: 120m", "Pressure: 3"), (dist.text, press.text));
    }

    [Fact]
    public void J15_SpeaksWithTheFirstFemaleVoice()
    {
        var tts = Add<FemaleTextToSpeech>();
        Engine.Frame();
        var voice = ((SpeechSynthesizer)Get(tts, "synthesizer")).Voice;
        Assert.Equal(VoiceGender.Female, voice.Gender);

        var console = new StringWriter();
        var stdout = System.Console.Out;
        // Console output is redirected to capture what the synthesizer writes, and restored before
        // asserting.
        System.Console.SetOut(console);
        tts.Speak("Rocks ahead");
        // Whitespace-only text is treated as empty and only logs a warning.
        tts.Speak(" ");
        System.Console.SetOut(stdout);
        Assert.StartsWith($"SpeechSynthesizer ({voice.Name}): Rocks ahead", console.ToString());
        Assert.Contains("Warning: TTS: Provided text is empty.", Engine.log);
        // Destroying the component and running a frame lets its teardown run inside the test.
        Object.Destroy(tts);
        Engine.Frame();
    }

    [Fact]
    public void J18_DrawsOnlyTheUiLayerBackToFront()
    {
        MeshRenderer At(float z, int layer)
        {
            var r = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<MeshRenderer>();
            (r.transform.position, r.gameObject.layer) = (new Vector3(0, 0, z), layer);
            return r;
        }
        // Three cubes on layer 5 sit at z 1, 3 and 2, and one on layer 0 sits at z 4.
        var (near, far, mid, world) = (At(1, 5), At(3, 5), At(2, 5), At(4, 0));
        // The mask 1 << 5 = 32 selects layer 5 only.
        var pass = new RenderUILastPass { uiLayerMask = 1 << 5 };
        var cmd = new CommandBuffer();
        pass.Render(Add<Camera>(), cmd);
        // Only the layer-5 renderers are drawn, farthest first: z 3, then 2, then 1. The layer-0
        // cube is skipped even though it is farthest.
        Assert.Equal(new Renderer[] { far, mid, near }, cmd.drawn);
    }
}
