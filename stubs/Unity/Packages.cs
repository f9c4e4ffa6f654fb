// Stand-in for the Unity packages the game's scripts import: Input System, UnityWebRequest,
// 2D Animation's SpriteResolver, Cinemachine, Febucci Text Animator and Odin Inspector.
// Not those packages: only the members the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.InputSystem
{
    public class Vector2Control
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
    }

    public class Pointer
    {
        /// <summary>The pointer in use: the touchscreen once a touch is given, else the mouse.</summary>
        public static Pointer current => (Pointer)Touchscreen.current ?? Mouse.current;
        public virtual Vector2Control position { get; } = new Vector2Control();
    }

    /// <summary>The desktop's mouse, at the legacy Input.mousePosition.</summary>
    public class Mouse : Pointer
    {
        public static new Mouse current { get; } = new Mouse();
        public override Vector2Control position => new Vector2Control { value = Input.mousePosition };
    }

    public class Touchscreen : Pointer
    {
        /// <summary>Null until a touch position is given.</summary>
        public static new Touchscreen current { get; internal set; }

        /// <summary>Stand-in for the device reporting a touch at the given pixel.</summary>
        public static void Touch(Vector2 pixel)
        {
            current ??= new Touchscreen();
            current.position.value = pixel;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
        internal override void Complete() => task.Wait();
    }

    /// <summary>A GET over System.Net.Http; the coroutine that yields it resumes once it is done.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string url { get; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        private UnityWebRequest(string url) => this.url = url;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Send() };

        private async Task Send()
        {
            try
            {
                using HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                error = response.IsSuccessStatusCode ? null : $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                result = Result.ConnectionError;
                error = e.Message;
            }
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.Experimental.U2D.Animation
{
    /// <summary>Picks the sprite of a category and label for the SpriteRenderer on its object; the
    /// stand-in's sprite library holds one blank sprite for each pair.</summary>
    public class SpriteResolver : MonoBehaviour
    {
        private static readonly Dictionary<string, Sprite> library = new Dictionary<string, Sprite>();
        public bool SetCategoryAndLabel(string category, string label)
        {
            string key = category + "/" + label;
            if (!library.TryGetValue(key, out Sprite sprite)) library[key] = sprite = new Sprite { name = key };
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer) spriteRenderer.sprite = sprite;
            return true;
        }
    }
}

namespace Cinemachine
{
    public class NoiseSettings : ScriptableObject { }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public NoiseSettings m_NoiseProfile;
    }

    /// <summary>Keeps its transform on the follow target each frame.</summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>();

        private void Update()
        {
            if (m_Follow) transform.position = m_Follow.position;
        }
    }
}

namespace Febucci.UI.Core
{
    /// <summary>Shows the text of the TextMeshProUGUI on its object letter by letter over game
    /// time whenever that text is set.</summary>
    public abstract class TAnimPlayerBase : MonoBehaviour
    {
        public UnityEvent<char> onCharacterVisible = new UnityEvent<char>();
        public UnityEvent onTextShowed = new UnityEvent();
        public float waitForNormalChars = 0.03f;

        [NonSerialized] private TMPro.TMP_Text textComponent;
        [NonSerialized] private bool showing = true;
        [NonSerialized] private float elapsed;

        private void Awake()
        {
            textComponent = GetComponent<TMPro.TMP_Text>();
            textComponent.textChanged += Restart;
            Restart();
        }

        private void Restart()
        {
            showing = true;
            elapsed = 0;
            textComponent.maxVisibleCharacters = 0;
        }

        private void Update()
        {
            if (!showing) return;
            string text = textComponent.text;
            elapsed += Time.deltaTime;
            while (textComponent.maxVisibleCharacters < text.Length && elapsed >= waitForNormalChars)
            {
                elapsed -= waitForNormalChars;
                onCharacterVisible.Invoke(text[textComponent.maxVisibleCharacters++]);
            }
            if (textComponent.maxVisibleCharacters < text.Length) return;
            showing = false;
            onTextShowed.Invoke();
        }
    }
}

namespace Febucci.UI
{
    public class TextAnimatorPlayer : Core.TAnimPlayerBase { }
}

namespace Sirenix.OdinInspector
{
    public class SerializedScriptableObject : ScriptableObject { }
}
