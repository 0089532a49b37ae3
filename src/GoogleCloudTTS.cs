/*
 * Sends text to the Google Cloud Text-to-Speech REST endpoint and plays the result on the assigned
 * AudioSource. Speak starts a coroutine that builds a JSON request from the nested serializable
 * classes and posts it. The coroutine then decodes the base64 audio in the reply and turns it into
 * a clip through WavUtility. SaveLastTTSClip writes whatever clip the AudioSource currently holds
 * back out as a WAV file.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System;

public class GoogleCloudTTS : MonoBehaviour
{
    [Header("Google Cloud Settings")]
    public string endpoint = "https://texttospeech.googleapis.com/v1/text:synthesize";
    public string voiceName = "en-US-Wavenet-F"; // 여성 목소리 예시
    /// <summary>
    /// Sent as speakingRate in the audio config, where 1 means normal speed.
    /// </summary>
    public float speed = 1f;

    public AudioSource audioSource;

    private const string apiKey = ""; // ⚠️ 보안 주의: 클라이언트에서 직접 호출하지 말고 서버 거치는 게 안전함

    public void Speak(string text)
    {
        StartCoroutine(SendGoogleTTS(text));
    }

    IEnumerator SendGoogleTTS(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            Debug.LogWarning("Google TTS: No text provided.");
            yield break;
        }

        // The key travels as a query parameter, not as a header.
        string url = $"{endpoint}?key={apiKey}";

        // JSON 생성
        string jsonData = JsonUtility.ToJson(new SynthesizeRequest()
        {
            input = new Input() { text = text },
            voice = new Voice() { languageCode = "en-US", name = voiceName },
            audioConfig = new AudioConfig() { audioEncoding = "LINEAR16", speakingRate = speed }
        });

        // The using block disposes the request only after the coroutine resumes and finishes
        // reading the response.
        using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
        {
            // The body is sent as raw UTF-8 bytes, which is why the Content-Type header must
            // declare JSON.
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();

            request.SetRequestHeader("Content-Type", "application/json");

            // Suspends the coroutine until the request completes, while frames keep running.
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                // The response body is logged too, because on failure it usually holds the
                // service's error details.
                Debug.LogError("Google TTS failed: " + request.error + "\n" + request.downloadHandler.text);
            }
            else
            {
                // 응답 받은 오디오 처리
                string jsonResponse = request.downloadHandler.text;
                AudioResponse response = JsonUtility.FromJson<AudioResponse>(jsonResponse);
                // ToAudioClip reads channels and sample rate from the WAV header at the start of
                // these decoded bytes.
                byte[] audioData = Convert.FromBase64String(response.audioContent);

                AudioClip clip = WavUtility.ToAudioClip(audioData, 0, "GoogleTTS");
                audioSource.clip = clip;
                audioSource.Play();
            }
        }
    }

    /// <summary>
    /// Field names must match the JSON keys exactly, because JsonUtility maps public fields by
    /// name.
    /// </summary>
    [Serializable]
    private class Input { public string text; }
    [Serializable]
    private class Voice {
        public string languageCode;
        public string name;
    }

    [Serializable]
    private class AudioConfig {
        public string audioEncoding;
        public float speakingRate;
    }

    [Serializable]
    private class SynthesizeRequest {
        public Input input;
        public Voice voice;
        public AudioConfig audioConfig;
    }

    [Serializable]
    private class AudioResponse {
        public string audioContent;
    }
    
    public void SaveLastTTSClip(string filename = "GeneratedSpeech.wav")
    {
        if (audioSource.clip == null)
        {
            Debug.LogWarning("No AudioClip loaded to save.");
            return;
        }

        string clipName;
        byte[] wavData = WavUtility.FromAudioClip(audioSource.clip, out clipName, false);

        // Saving under the same filename replaces the earlier file, since WriteAllBytes overwrites
        // it.
        string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), filename);
        System.IO.File.WriteAllBytes(path, wavData);

        Debug.Log("Saved TTS audio to: " + path);
    }
}
