/*
 * Forwards the input field's current text to GoogleCloudTTS.Speak whenever its own Speak is
 * called.
 */
using TMPro;
using UnityEngine;

public class TTS_Demo_UI : MonoBehaviour
{
    [SerializeField] private TMP_InputField input;
    [SerializeField] private GoogleCloudTTS tts;

    public void Speak()
    {
        tts.Speak(input.text);
    }
}
