/*
 * Holds a System.Speech synthesizer. Awake creates it and picks the first installed female voice
 * if one exists. Speak reads non-blank text aloud, and OnDestroy disposes the synthesizer.
 */
using System.Linq;
using System.Speech.Synthesis;
using UnityEngine;

public class FemaleTextToSpeech : MonoBehaviour
{
    SpeechSynthesizer synthesizer;

    void Awake()
    {
        synthesizer = new SpeechSynthesizer();
        SelectFemaleVoice();
    }

    void OnDestroy()
    {
        synthesizer?.Dispose();
    }

    void SelectFemaleVoice()
    {
        var femaleVoice = synthesizer
            .GetInstalledVoices()
            .Select(v => v.VoiceInfo)
            .FirstOrDefault(v => v.Gender == VoiceGender.Female);

        if (femaleVoice != null)
        {
            synthesizer.SelectVoice(femaleVoice.Name);
        }
        else
        {
            Debug.LogWarning("No female voice found. Default voice will be used.");
        }
    }

    public void Speak(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            Debug.LogWarning("TTS: Provided text is empty.");
            return;
        }

        // SpeakAsync returns without waiting for the speech to finish, so the frame is not blocked
        // while it plays.
        synthesizer.SpeakAsync(text);
    }
}
