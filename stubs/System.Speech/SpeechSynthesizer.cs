// Stand-in for Windows speech (System.Speech.Synthesis) over espeak-ng from Debian's packages, not
// Microsoft's code: the installed voices are espeak-ng's voice variants.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Speech.Synthesis
{
    public enum VoiceGender { NotSet, Male, Female, Neutral }

    public class VoiceInfo
    {
        internal string variant;

        public string Name { get; internal set; }
        public VoiceGender Gender { get; internal set; }
    }

    public class InstalledVoice
    {
        public VoiceInfo VoiceInfo { get; internal set; }
    }

    public sealed class SpeechSynthesizer : IDisposable
    {
        readonly List<Process> speaking = new List<Process>();

        public VoiceInfo Voice { get; private set; }

        /// <summary>espeak-ng --voices=variant: "Pty Language Age/Gender VoiceName File".</summary>
        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            var list = Process.Start(new ProcessStartInfo("espeak-ng", "--voices=variant") { RedirectStandardOutput = true });
            var voices = list.StandardOutput.ReadToEnd().Split('\n')
                .Select(line => Regex.Match(line, @"^\s*\d+\s+\S+\s+\S+/([MF-])\s+(.+?)\s+!v/(\S+)"))
                .Where(m => m.Success)
                .Select(m => new InstalledVoice
                {
                    VoiceInfo = new VoiceInfo
                    {
                        Name = m.Groups[2].Value,
                        variant = m.Groups[3].Value,
                        Gender = m.Groups[1].Value == "F" ? VoiceGender.Female : m.Groups[1].Value == "M" ? VoiceGender.Male : VoiceGender.NotSet,
                    },
                });
            var result = voices.ToList();
            list.WaitForExit();
            return result.AsReadOnly();
        }

        public void SelectVoice(string name)
        {
            Voice = GetInstalledVoices().Select(v => v.VoiceInfo).FirstOrDefault(v => v.Name == name)
                ?? throw new ArgumentException("Cannot set voice. No matching voice is installed or the voice was disabled.", nameof(name));
        }

        /// <summary>Speaks in the background, on the sound device where there is one.</summary>
        public void SpeakAsync(string textToSpeak)
        {
            // Prints each text to the console, which System.Speech does not do.
            Console.WriteLine($"SpeechSynthesizer ({Voice?.Name ?? "default voice"}): {textToSpeak}");
            var start = new ProcessStartInfo("espeak-ng") { RedirectStandardError = true };
            start.ArgumentList.Add("-v");
            start.ArgumentList.Add(Voice == null ? "en" : "en+" + Voice.variant);
            start.ArgumentList.Add(textToSpeak);
            // Each call starts a separate espeak-ng process, so prompts can overlap, whereas
            // System.Speech queues them and speaks them in turn; no Prompt is returned.
            speaking.Add(Process.Start(start));
        }

        public void Dispose()
        {
            foreach (var p in speaking.Where(p => !p.HasExited))
                p.Kill();
        }
    }
}
