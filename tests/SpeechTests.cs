/*
 * Tests speech output against a local HTTP server that answers like the Google synthesis endpoint:
 * GoogleCloudTTS sends text, decodes the WAV it gets back into a clip and plays it, and WavUtility
 * converts clips to and from WAV bytes. DialogueScene wires a rock counter, a Dialogue with one
 * line per tier, a UI handler that shows and speaks each line, and a rate label. Because the HTTP
 * reply arrives in real time, FramesUntil mixes short sleeps with small frames until a condition
 * holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using VelleLia.Dialogue;
using VelleLia.Dialogue.UI;
using Xunit;

public class SpeechTests : Scene
{
    /// <summary>
    /// The static initializer runs once for the class, so every test here shares one server on one
    /// port.
    /// </summary>
    static readonly int Port = StartServer();

    static int StartServer()
    {
        // Binding to port 0 lets the OS choose a free loopback port. The probe then stops so that
        // the server can bind that number.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        GoogleTtsServer.Start(port);
        return port;
    }

    static GoogleCloudTTS Tts(string path = "/v1/text:synthesize")
    {
        var tts = Add<GoogleCloudTTS>();
        tts.audioSource = tts.gameObject.AddComponent<AudioSource>();
        tts.endpoint = $"http://127.0.0.1:{Port}{path}";
        return tts;
    }

    /// <summary>Short frames with real time between them, for the HTTP answer to arrive.</summary>
    static void FramesUntil(Func<bool> done)
    {
        // There are at most 1000 rounds of 5 ms sleep and 0.01 s of game time, about 5 s real and
        // 10 s game time. The final assert fails if the condition never held.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Thread.Sleep(5);
            Engine.Frame(0.01f);
        }
        Assert.True(done());
    }

    [Fact]
    public void J14_SpeaksTheInputFieldAsAClipOfTheReturnedWav()
    {
        var tts = Tts();
        var ui = Add<TTS_Demo_UI>();
        Set(ui, "input", Set(Add<TMP_InputField>(), "text", "Rocks ahead"));
        Set(ui, "tts", tts);
        ui.Speak();
        FramesUntil(() => tts.audioSource.isPlaying);

        var body = "{\"input\":{\"text\":\"Rocks ahead\"},\"voice\":{\"languageCode\":\"en-US\",\"name\":\"en-US-Wavenet-F\"},\"audioConfig\":{\"audioEncoding\":\"LINEAR16\",\"speakingRate\":1}}";
        // Posting the same request straight to the endpoint yields the WAV that the played clip
        // must match.
        var answer = new HttpClient().PostAsync(tts.endpoint, new StringContent(body)).Result.Content.ReadAsStringAsync().Result;
        var wav = Convert.FromBase64String(JsonDocument.Parse(answer).RootElement.GetProperty("audioContent").GetString());
        var clip = tts.audioSource.clip;
        // This uses the standard 44-byte WAV header: sample rate is the int32 at offset 24 and
        // channel count is the int16 at offset 22. With two bytes per 16-bit sample, 88,244 bytes
        // give (88,244 − 44) / 2 = 44,100 samples.
        Assert.Equal((BitConverter.ToInt32(wav, 24), (int)BitConverter.ToInt16(wav, 22), (wav.Length - 44) / 2), (clip.frequency, clip.channels, clip.samples));

        tts.SaveLastTTSClip("SpeechTest.wav");
        // The saved path is the rest of the last log line after its fixed prefix.
        var path = Engine.log.Last().Substring("Saved TTS audio to: ".Length);
        var saved = WavUtility.ToAudioClip(File.ReadAllBytes(path));
        File.Delete(path);
        float[] before = new float[clip.samples], after = new float[saved.samples];
        clip.GetData(before, 0);
        saved.GetData(after, 0);
        Assert.Equal(before.Length, after.Length);
        // Every sample must survive the save and reload to within 0.0001.
        Assert.All(before.Zip(after), p => Assert.Equal(p.First, p.Second, 0.0001f));

        // The stereo clip holds 2 samples per channel as four interleaved floats. The round trip
        // must report 2 samples and 2 channels, not 4 samples.
        var stereo = AudioClip.Create("Stereo", 2, 2, 8000, false);
        stereo.SetData(new[] { 0.5f, -0.5f, 0.25f, -0.25f }, 0);
        var read = WavUtility.ToAudioClip(WavUtility.FromAudioClip(stereo, out _));
        Assert.Equal((2, 2), (read.samples, read.channels));
    }

    [Fact]
    public void J14_BlankTextOnlyWarnsAndARefusalLogsTheServiceBody()
    {
        var tts = Tts("/v1/missing");
        // Whitespace-only text only logs a warning, so the log holds exactly that one entry after
        // half a second.
        tts.Speak("  ");
        Engine.Run(0.5f);
        Assert.Equal(new[] { "Warning: Google TTS: No text provided." }, Engine.log);

        // The unknown path makes the server answer 404. The error log carries the status line and
        // the JSON body, and no clip is set.
        tts.Speak("Hello");
        FramesUntil(() => Engine.log.Count > 1);
        Assert.StartsWith("Error: Google TTS failed: HTTP/1.1 404 Not Found\n{\"error\":{\"code\":404", Engine.log[1]);
        Assert.Null(tts.audioSource.clip);
    }

    /// <summary>The dialogue objects, as the game scene wires them, with one line for each tier.</summary>
    static (Rock, DialogueUIHandler, TMP_Text) DialogueScene()
    {
        var rock = Set(Add<Rock>(), "text", Text());
        var dialogue = Add<Dialogue>();
        // Equal minTime and maxTime leave no spread between the two bounds.
        Set(dialogue, "minTime", 2f);
        Set(dialogue, "maxTime", 2f);
        foreach (var tier in new[] { "bad", "mid", "good" })
            ((System.Collections.Generic.List<string>)Get(dialogue, tier + "Dialogue")).Add(tier + " line");
        Set(dialogue.gameObject.AddComponent<PlaytimeTracker>(), "rockHandler", rock);
        var ui = Add<DialogueUIHandler>();
        Set(ui, "dialogueHandler", dialogue);
        Set(ui, "dialogueText", Text());
        Set(ui, "dialogueObject", new GameObject("Dialogue box"));
        Set(ui, "speakTTS", Tts());
        var rate = Text();
        Set(Set(Add<PerfRateUIUpdater>(), "dialogue", dialogue), "text", rate);
        return (rock, ui, rate);
    }

    [Fact]
    public void J13_PicksTheLineForTheRateShowsAndSpeaksItAndEndsWhenNoRockWasCounted()
    {
        var (_, ui, _) = DialogueScene();
        var box = (GameObject)Get(ui, "dialogueObject");
        var tts = (GoogleCloudTTS)Get(ui, "speakTTS");
        // With no rock counted, the line after 3 s of half-second frames comes from the bad tier
        // and is both shown and spoken.
        Engine.Run(3f, 0.5f);
        Assert.Equal("bad line", ((TMP_Text)Get(ui, "dialogueText")).text);
        Assert.True(box.activeSelf);
        FramesUntil(() => tts.audioSource.isPlaying);
        Engine.Run(20f, 0.5f);
        // Another 20 s with nothing counted ends in the "End Credits" scene.
        Assert.Equal("End Credits", SceneManager.GetActiveScene().name);

        Engine.Reset();
        var (rock, ui2, rate) = DialogueScene();
        box = (GameObject)Get(ui2, "dialogueObject");
        rock.totalNodes = 1;
        Engine.Run(3f, 0.5f);
        Assert.Equal("mid line", ((TMP_Text)Get(ui2, "dialogueText")).text);
        // One counted node gives a rate of 0.29 and the mid tier.
        Assert.Equal("PERFORMANCE RATE: 0.29", rate.text);
        rock.totalNodes = 30;
        Engine.Run(2f, 0.5f);
        // Raising the count to 30 moves the next line to the good tier.
        Assert.Equal("good line", ((TMP_Text)Get(ui2, "dialogueText")).text);
        Engine.Run(20f, 0.5f);
        Assert.False(box.activeSelf);
        // Once nodes were counted, the run ends with the box hidden and no scene loaded, so the
        // active scene name stays empty.
        Assert.Equal("", SceneManager.GetActiveScene().name);
    }
}
