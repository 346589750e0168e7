// Stand-in for Unity's Application, Debug, LogType, PlayerPrefs and JsonUtility (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Raised by Quit(); the host decides what quitting means.
        public static event Action QuitRequested;

        public static bool isPlaying
        {
            // This is always true here, whereas Unity gives false in the editor outside Play mode.
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string version
        {
            // This is a fixed value, whereas Unity gives the version set in Player Settings.
            get { return "1.0"; }
        }

        // UNITY_PERSISTENT_DATA_PATH moves it (tests use a fresh temporary folder).
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                {
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn");
                }
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void Quit()
        {
            QuitRequested?.Invoke();
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log, Environment.StackTrace);
        }

        public static void LogWarning(object message)
        {
            Write(message, LogType.Warning, Environment.StackTrace);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error, Environment.StackTrace);
        }

        internal static void LogException(Exception ex)
        {
            Write(ex.GetType().Name + ": " + ex.Message, LogType.Exception, ex.StackTrace ?? "");
        }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            TextWriter w = type == LogType.Log ? Console.Out : Console.Error;
            w.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (type == LogType.Exception)
            {
                w.WriteLine(stackTrace);
            }
            Application.Log(text, stackTrace, type);
        }
    }

    // Kept in memory and written to a file under persistentDataPath on each Set.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string file;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || f != file)
                {
                    file = f;
                    values = File.Exists(f)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(f))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void ClearCache()
        {
            values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : 0;
        }

        public static float GetFloat(string key)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : 0f;
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        static void Set<T>(string key, T value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // The file is rewritten on every Set, whereas Unity writes preferences to disk on Save
            // or on quit.
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    // Like Unity's: public fields and [SerializeField] fields, no properties.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } }
        };

        static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            foreach (FieldInfo f in SerialFields.JsonFields(info.Type))
            {
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                FieldInfo field = f;
                p.Get = o => field.GetValue(o);
                p.Set = (o, v) => field.SetValue(o, v);
                info.Properties.Add(p);
            }
        }

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            // Any type System.Text.Json reads is accepted, including top-level arrays, which
            // Unity's JsonUtility does not support.
            return JsonSerializer.Deserialize(json, type, options);
        }
    }
}
