// Stand-in for Unity's packages and modules that this project's scripts use (UGUI, TextMeshPro,
// SceneManagement, Networking, Addressables, Core RP, HDRP); not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Rendering;
using UnityEngine.Rendering.RendererUtils;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// Setting this plain field is not clamped to a range and raises no event. Unity's Slider
        /// clamps value to minValue..maxValue and invokes onValueChanged.
        /// </summary>
        public float value;
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>A load takes effect at the end of the frame; sceneLoaded is where the host builds the scene.</summary>
    public static class SceneManager
    {
        static string active = "";

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;

        internal static void Loaded(string name)
        {
            active = name;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone => task.IsCompleted;
    }

    /// <summary>Real HTTP through HttpClient.</summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; }
        public string error { get; private set; }

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>
        /// Each call starts a new send in this stub, where Unity throws when a request that has
        /// already been sent is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Send() };

        async Task Send()
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
                request.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var h in headers)
                if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                using var response = await client.SendAsync(request);
                if (downloadHandler != null)
                    downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (result == Result.ProtocolError)
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (HttpRequestException e)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }

        /// <summary>
        /// This stub releases nothing here, while Unity's Dispose frees the request and, by
        /// default, disposes its upload and download handlers.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public class AsyncOperationHandle<T>
    {
        public AsyncOperationStatus Status { get; internal set; }
        public T Result { get; internal set; }

        public event Action<AsyncOperationHandle<T>> Completed;

        internal void Complete() => Completed?.Invoke(this);
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Completes on a later frame: the scene loads when the host listed its address.</summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key)
        {
            var handle = new AsyncOperationHandle<SceneInstance>();
            Engine.later.Add((Time.frameCount, () =>
            {
                if (Engine.addresses.Contains(key as string))
                {
                    // Result is never set on success, so the handle keeps a default SceneInstance
                    // whose Scene has no name; Addressables fills Result with the loaded scene.
                    handle.Status = AsyncOperationStatus.Succeeded;
                    SceneManager.LoadScene((string)key);
                }
                else
                {
                    handle.Status = AsyncOperationStatus.Failed;
                    Debug.LogError($"Addressables: no scene is listed at the address '{key}'.");
                }
                handle.Complete();
            }));
            return handle;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class ScriptableRenderContext
    {
        /// <summary>The enabled renderers on the desc's layers, back to front from its camera when asked.</summary>
        public RendererList CreateRendererList(RendererListDesc desc)
        {
            // Only the active state, the layer mask and the renderer's enabled flag filter here.
            // The pass names, culling results and render queue range that HDRP uses to choose
            // renderers are ignored in this stub.
            var found = Engine.objects.Where(o => o.activeInHierarchy && !o.destroyed && (desc.layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.components).OfType<Renderer>().Where(r => r.enabled);
            if ((desc.sortingCriteria & SortingCriteria.BackToFront) != 0)
                found = found.OrderByDescending(r => Vector3.Distance(r.transform.position, desc.camera.transform.position));
            return new RendererList { renderers = found.ToList() };
        }
    }

    /// <summary>Records what is drawn, in order, for the host to read.</summary>
    public class CommandBuffer
    {
        public readonly List<Renderer> drawn = new List<Renderer>();
    }

    public struct ShaderTagId
    {
        public ShaderTagId(string name) { this.name = name; }

        public string name { get; }
    }

    public struct CullingResults { }

    public enum IndexFormat { UInt16, UInt32 }

    [Flags]
    public enum PerObjectData { None = 0 }

    public struct RenderQueueRange
    {
        public static RenderQueueRange all => new RenderQueueRange();
    }

    [Flags]
    public enum SortingCriteria
    {
        None = 0, SortingLayer = 1, RenderQueue = 2, BackToFront = 4, OptimizeStateChanges = 16,
        CommonTransparent = SortingLayer | RenderQueue | BackToFront | OptimizeStateChanges,
    }

    public static class CoreUtils
    {
        public static void DrawRendererList(ScriptableRenderContext renderContext, CommandBuffer cmd, RendererList rendererList) =>
            cmd.drawn.AddRange(rendererList.renderers);
    }
}

namespace UnityEngine.Rendering.RendererUtils
{
    public class RendererList
    {
        internal List<Renderer> renderers;
    }

    public class RendererListDesc
    {
        internal readonly Camera camera;

        /// <summary>
        /// The pass names and culling results are dropped in this stub, and only the camera is
        /// kept, for back-to-front sorting.
        /// </summary>
        public RendererListDesc(ShaderTagId[] passNames, CullingResults cullingResult, Camera camera) { this.camera = camera; }

        public PerObjectData rendererConfiguration;
        public RenderQueueRange renderQueueRange;
        public SortingCriteria sortingCriteria;
        public LayerMask layerMask;
    }
}

namespace UnityEngine.Rendering.HighDefinition
{
    public class HDCamera
    {
        public Camera camera;
    }

    public struct CustomPassContext
    {
        public ScriptableRenderContext renderContext;
        public CommandBuffer cmd;
        public HDCamera hdCamera;
        public CullingResults cullingResults;
    }

    /// <summary>The host runs it for a camera: Setup once, then Execute each time.</summary>
    public abstract class CustomPass
    {
        bool isSetup;

        protected virtual void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd) { }
        protected abstract void Execute(CustomPassContext ctx);

        public void Render(Camera camera, CommandBuffer cmd)
        {
            var context = new ScriptableRenderContext();
            if (!isSetup) Setup(context, cmd);
            isSetup = true;
            Execute(new CustomPassContext { renderContext = context, cmd = cmd, hdCamera = new HDCamera { camera = camera } });
        }
    }
}
