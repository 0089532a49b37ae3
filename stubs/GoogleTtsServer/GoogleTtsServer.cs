// A local replacement for the Google Cloud Text-to-Speech REST service, not Google's code:
// POST /v1/text:synthesize answers {"audioContent": base64 WAV} made by espeak-ng from Debian's
// packages. Start it with: dotnet run --project stubs/GoogleTtsServer -- <loopback port>
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class GoogleTtsServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine($"Text-to-speech replacement listening on http://127.0.0.1:{args[0]}/v1/text:synthesize");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Listens on 127.0.0.1 at the port in the background.</summary>
    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                var context = listener.GetContext();
                Task.Run(() => Handle(context));
            }
        });
        return listener;
    }

    static void Handle(HttpListenerContext context)
    {
        var response = context.Response;
        try
        {
            // No API key or token is checked here, unlike Google's service, which refuses requests
            // without credentials.
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/v1/text:synthesize")
            {
                Answer(response, 404, Error(404, "NOT_FOUND", "No such method: " + context.Request.Url.AbsolutePath));
                return;
            }
            using var request = JsonDocument.Parse(context.Request.InputStream);
            var root = request.RootElement;
            // Only input.text is read, so a request with input.ssml alone gets this 400, though
            // Google's service accepts SSML.
            string text = root.TryGetProperty("input", out var input) && input.TryGetProperty("text", out var t) ? t.GetString() : null;
            if (string.IsNullOrWhiteSpace(text))
            {
                Answer(response, 400, Error(400, "INVALID_ARGUMENT", "Either `input.text` or `input.ssml` is required."));
                return;
            }
            string language = root.TryGetProperty("voice", out var voice) && voice.TryGetProperty("languageCode", out var l) ? l.GetString() : "en-US";
            // Any positive speakingRate is accepted and scaled from 175 words per minute, and
            // audioEncoding is ignored: the answer is always espeak-ng's WAV.
            double rate = root.TryGetProperty("audioConfig", out var config) && config.TryGetProperty("speakingRate", out var r) && r.GetDouble() > 0 ? r.GetDouble() : 1;
            var wav = Speak(text, language.ToLowerInvariant(), (int)Math.Round(175 * rate));
            Answer(response, 200, JsonSerializer.Serialize(new { audioContent = Convert.ToBase64String(wav) }));
        }
        catch (Exception e)
        {
            Answer(response, 500, Error(500, "INTERNAL", e.Message));
        }
    }

    /// <summary>espeak-ng's 16-bit PCM WAV for the text, at the words-per-minute given.</summary>
    static byte[] Speak(string text, string voice, int wordsPerMinute)
    {
        string file = Path.GetTempFileName();
        try
        {
            var start = new ProcessStartInfo("espeak-ng") { RedirectStandardError = true };
            foreach (var arg in new[] { "-v", voice, "-s", wordsPerMinute.ToString(), "-w", file, text })
                start.ArgumentList.Add(arg);
            using var espeak = Process.Start(start);
            string errors = espeak.StandardError.ReadToEnd();
            espeak.WaitForExit();
            if (espeak.ExitCode != 0)
                throw new InvalidOperationException("espeak-ng failed: " + errors);
            return File.ReadAllBytes(file);
        }
        finally
        {
            File.Delete(file);
        }
    }

    static string Error(int code, string status, string message) =>
        JsonSerializer.Serialize(new { error = new { code, message, status } });

    static void Answer(HttpListenerResponse response, int status, string json)
    {
        var body = Encoding.UTF8.GetBytes(json);
        response.StatusCode = status;
        response.ContentType = "application/json; charset=utf-8";
        response.OutputStream.Write(body);
        response.Close();
    }
}
