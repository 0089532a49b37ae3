/*
 * Converts between 16-bit PCM WAV bytes and Unity AudioClips. ToAudioClip reads the channel count
 * and sample rate at fixed header offsets, then scales each sample into the range -1 to 1.
 * FromAudioClip does the reverse: it turns the clip's samples into shorts and prefixes the 44-byte
 * header that AddWavHeader builds.
 */
using System;
using System.IO;
using UnityEngine;

public static class WavUtility
{
    public static AudioClip ToAudioClip(byte[] wavFile, int offsetSamples = 0, string clipName = "AudioClip")
    {
        // Offsets 22 and 24 are the channel and sample-rate fields of a fmt chunk that sits right
        // after the 12-byte RIFF header.
        int channels = BitConverter.ToInt16(wavFile, 22);
        int sampleRate = BitConverter.ToInt32(wavFile, 24);
        // The samples follow the data chunk's 8-byte header, which starts at fmt size + 20.
        int samplesStart = BitConverter.ToInt32(wavFile, 16) + 28;

        // For example, a 16-byte fmt chunk gives samplesStart 44, so a 1044-byte file yields 500
        // samples.
        int sampleCount = (wavFile.Length - samplesStart) / 2;
        float[] samples = new float[sampleCount];
        int index = 0;

        for (int i = samplesStart; i < wavFile.Length; i += 2)
        {
            short value = BitConverter.ToInt16(wavFile, i);
            // Dividing by 32768 maps -32768 to -1.0 and 32767 to about 0.99997.
            samples[index++] = value / 32768.0f;
        }

        // Create takes the length per channel, so the interleaved count is divided by channels.
        AudioClip audioClip = AudioClip.Create(clipName, sampleCount / channels, channels, sampleRate, false);
        // offsetSamples sets where in the clip the data begins.
        audioClip.SetData(samples, offsetSamples);
        return audioClip;
    }
    public static byte[] FromAudioClip(AudioClip clip, out string clipName, bool trimSilence = false)
    {
        clipName = clip.name;
        // Samples are interleaved, so the buffer needs one slot per channel for each frame.
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        byte[] wavData = ConvertAudioClipDataToInt16ByteArray(samples);
        return AddWavHeader(wavData, clip.channels, clip.frequency);
    }

    private static byte[] ConvertAudioClipDataToInt16ByteArray(float[] data)
    {
        byte[] bytesData = new byte[data.Length * 2];

        for (int i = 0; i < data.Length; i++)
        {
            // Clamping before multiplying by 32767 keeps out-of-range floats from overflowing, so
            // 1.0 becomes 32767 and -1.0 becomes -32767.
            short value = (short)(Mathf.Clamp(data[i], -1f, 1f) * short.MaxValue);
            BitConverter.GetBytes(value).CopyTo(bytesData, i * 2);
        }

        return bytesData;
    }


    private static byte[] AddWavHeader(byte[] audioData, int channels, int sampleRate)
    {
        // For example, 24000 Hz mono gives 48000 bytes per second.
        int byteRate = sampleRate * channels * 2;
        int subchunk2Size = audioData.Length;
        // The 36 counts the header bytes after the RIFF size field: 4 for "WAVE", 24 for the fmt
        // chunk and 8 for the data chunk header.
        int chunkSize = 36 + subchunk2Size;

        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write(System.Text.Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(chunkSize);
            writer.Write(System.Text.Encoding.ASCII.GetBytes("WAVE"));

            writer.Write(System.Text.Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);
            // Format code 1 marks uncompressed PCM.
            writer.Write((short)1);
            writer.Write((short)channels);
            writer.Write(sampleRate);
            writer.Write(byteRate);
            // Block align is the number of bytes in one frame across all channels.
            writer.Write((short)(channels * 2));
            writer.Write((short)16);

            writer.Write(System.Text.Encoding.ASCII.GetBytes("data"));
            writer.Write(subchunk2Size);
            writer.Write(audioData);

            // The array is taken before the using blocks dispose the stream.
            return stream.ToArray();
        }
    }
    
    
}
