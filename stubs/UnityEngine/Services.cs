// Stand-in for the engine's services the scripts call: Time, Input, Application, Debug,
// SystemInfo, Resources, JsonUtility, PlayerPrefs (one file, its path from WHITEHOLE_PREFS),
// SceneManager, WWW and WWWForm (a real HTTP POST), EventSystems and the field attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
        // 0 while paused.
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }
    public static class Input
    {
        // True only in the first frame that the key is held.
        public static bool GetKeyDown(KeyCode k) => Runtime.keys.Contains(k) && !Runtime.keysBefore.Contains(k);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Runtime.Print("[open] " + url);
        // Sends OnApplicationQuit, then ends the loop.
        public static void Quit() { Runtime.Broadcast("OnApplicationQuit"); Runtime.quit = true; Runtime.Print("[quit]"); }
    }

    public static class SystemInfo { public static string deviceUniqueIdentifier => Environment.MachineName; }

    public static class Debug
    {
        public static bool isDebugBuild = true;
        public static void Log(object message) => Runtime.Print(message?.ToString() ?? "Null");
    }

    // Loads text files under the output's Resources folder.
    public static class Resources
    {
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    // Keeps its values in one file: WHITEHOLE_PREFS, or prefs.json in the user's data folder.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Environment.GetEnvironmentVariable("WHITEHOLE_PREFS") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "whitehole", "prefs.json");

        internal static void Reload() { values = null; }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                var f = FilePath;
                values = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
                return values;
            }
        }
        static void Save()
        {
            var f = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(f)));
            File.WriteAllText(f, JsonSerializer.Serialize(Values));
        }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));
    }

    // A real HTTP POST of the form's fields, in the background.
    public sealed class WWW : IDisposable
    {
        internal static int pending;
        static readonly HttpClient client = new HttpClient();
        readonly Task<HttpResponseMessage> request;
        string body;
        public WWW(string url, WWWForm form)
        {
            Runtime.Print("[post] " + url);
            System.Threading.Interlocked.Increment(ref pending);
            request = client.PostAsync(url, new FormUrlEncodedContent(form.fields));
            request.ContinueWith(t => System.Threading.Interlocked.Decrement(ref pending));
        }
        public bool isDone => request.IsCompleted;
        public string error => !request.IsCompleted ? null : request.IsFaulted ? request.Exception.InnerException.Message
            : request.Result.IsSuccessStatusCode ? null : ((int)request.Result.StatusCode).ToString();
        public string text => body ??= request.IsCompletedSuccessfully ? request.Result.Content.ReadAsStringAsync().Result : null;
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { public static void LoadScene(string name) => Runtime.LoadScene(name); }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
