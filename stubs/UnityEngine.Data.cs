// Stand-in for the Unity engine (UnityEngine): textures, sprites, Resources, PlayerPrefs, JsonUtility and WWW.
// Not the engine; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's asset and data services on the local file system. Resources reads PNG
    /// and 16-bit WAV files under the Assets folder, caches each result by type and path, and takes
    /// prefabs from a scene object named Resources. PlayerPrefs keeps typed values in a JSON file
    /// in the persistent data folder and loads that file on first use. JsonUtility maps fields
    /// through System.Text.Json and then fills null fields, and WWW reads local files.
    /// </summary>
    public class Texture2D : Object
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture2D: width and height must be positive");
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
            name = "";
        }

        public int width { get; }
        public int height { get; }

        // Rows from the bottom, left to right.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + ", " + y + ", " + blockWidth + ", " + blockHeight +
                                            ") for a " + width + "x" + height + " texture");
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(_pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != _pixels.Length)
                throw new ArgumentException("SetPixels: the array must hold width * height colors");
            Array.Copy(colors, _pixels, _pixels.Length);
        }

        /// <summary>
        /// Empty in this stub, because SetPixels already stores the pixels; Unity uses Apply to
        /// upload the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Sprite.Create: the rect lies outside the texture");
            // The texture and the rect are checked, but the sprite keeps none of the arguments,
            // only an empty name, unlike Unity, whose sprite exposes its texture, rect, pivot and
            // pixelsPerUnit.
            return new Sprite
            {
                name = "",
            };
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        /// <summary>
        /// Tries GameObject, then Texture2D, then AudioClip and returns the first match, whereas
        /// Unity returns the asset at the path whatever its type.
        /// </summary>
        public static Object Load(string path)
        {
            Object found = Load(path, typeof(GameObject));
            if (found == null) found = Load(path, typeof(Texture2D));
            if (found == null) found = Load(path, typeof(AudioClip));
            return found;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || systemTypeInstance == null) return null;
            if (systemTypeInstance == typeof(Object)) return Load(path);
            if (systemTypeInstance == typeof(GameObject)) return LoadPrefab(path);

            string key = systemTypeInstance.FullName + "|" + Path.Combine(Application.dataPath, "Resources", path);
            if (_cache.TryGetValue(key, out Object cached) && cached != null) return cached;

            Object asset = null;
            if (systemTypeInstance == typeof(Texture2D)) asset = LoadTexture(path);
            else if (systemTypeInstance == typeof(Sprite))
            {
                Texture2D texture = Load<Texture2D>(path);
                if (texture != null)
                {
                    asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    asset.name = texture.name;
                }
            }
            else if (systemTypeInstance == typeof(AudioClip)) asset = LoadWav(path);

            if (asset != null) _cache[key] = asset;
            return asset;
        }

        // Prefabs are the children of the scene's root object named "Resources".
        private static GameObject LoadPrefab(string path)
        {
            foreach (GameObject root in EngineHost.Roots())
            {
                if (root == null || root.name != "Resources") continue;
                Transform t = root.transform.Find(path);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // The file at Resources/<path><extension>; the exact name first, then ignoring case as the engine does.
        private static string FindFile(string path, string extension)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path + extension);
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                // Walk the folders one by one ignoring case.
                string current = Path.Combine(Application.dataPath, "Resources");
                if (!Directory.Exists(current)) return null;
                foreach (string part in path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries)[..^1])
                {
                    string next = null;
                    foreach (string d in Directory.GetDirectories(current))
                        if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                    if (next == null) return null;
                    current = next;
                }
                dir = current;
            }
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileName(f), file, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        private static Texture2D LoadTexture(string path)
        {
            string file = FindFile(path, ".png");
            if (file == null) return null;
            StbImageSharp.ImageResult image;
            using (FileStream stream = File.OpenRead(file))
                image = StbImageSharp.ImageResult.FromStream(stream, StbImageSharp.ColorComponents.RedGreenBlueAlpha);

            var texture = new Texture2D(image.Width, image.Height);
            var pixels = new Color[image.Width * image.Height];
            byte[] data = image.Data;
            for (int row = 0; row < image.Height; row++)
            {
                // The decoder gives rows from the top; the texture keeps them from the bottom.
                int src = (image.Height - 1 - row) * image.Width * 4;
                int dst = row * image.Width;
                for (int col = 0; col < image.Width; col++, src += 4)
                    pixels[dst + col] = new Color(data[src] / 255f, data[src + 1] / 255f, data[src + 2] / 255f, data[src + 3] / 255f);
            }
            texture.SetPixels(pixels);
            texture.name = Path.GetFileNameWithoutExtension(file);
            return texture;
        }

        // PCM 16-bit RIFF/WAVE files.
        private static AudioClip LoadWav(string path)
        {
            string file = FindFile(path, ".wav");
            if (file == null) return null;
            byte[] bytes = File.ReadAllBytes(file);
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
            {
                Debug.LogError("Not a WAV file: " + file);
                return null;
            }

            int channels = 0, frequency = 0, bits = 0, dataLength = -1;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (id == "fmt " && body + 16 <= bytes.Length)
                {
                    channels = BitConverter.ToInt16(bytes, body + 2);
                    frequency = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToInt16(bytes, body + 14);
                }
                else if (id == "data")
                {
                    dataLength = Math.Min(size, bytes.Length - body);
                }
                pos = body + size + (size & 1);
            }

            if (channels <= 0 || frequency <= 0 || bits != 16 || dataLength < 0)
            {
                Debug.LogError("Unsupported WAV file (PCM 16-bit only): " + file);
                return null;
            }

            int samples = dataLength / (2 * channels);
            return AudioClip.Create(Path.GetFileNameWithoutExtension(file), samples, channels, frequency, false);
        }
    }

    public static class PlayerPrefs
    {
        private enum Kind { Int, Float, String }

        private struct Entry
        {
            public Kind kind;
            public int i;
            public float f;
            public string s;
        }

        private static Dictionary<string, Entry> _values;
        private static string _file;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        // Reads the file at the current persistentDataPath (created when missing).
        public static void Reload()
        {
            _file = FilePath;
            _values = new Dictionary<string, Entry>();
            if (File.Exists(_file))
            {
                try
                {
                    JsonNode root = JsonNode.Parse(File.ReadAllText(_file));
                    if (root?["ints"] is JsonObject ints)
                        foreach (var p in ints) _values[p.Key] = new Entry { kind = Kind.Int, i = p.Value.GetValue<int>() };
                    if (root?["floats"] is JsonObject floats)
                        foreach (var p in floats) _values[p.Key] = new Entry { kind = Kind.Float, f = p.Value.GetValue<float>() };
                    if (root?["strings"] is JsonObject strings)
                        foreach (var p in strings) _values[p.Key] = new Entry { kind = Kind.String, s = p.Value.GetValue<string>() };
                }
                catch (Exception e)
                {
                    Debug.LogError("PlayerPrefs: cannot read " + _file + ": " + e.Message);
                    _values.Clear();
                }
            }
            else
            {
                Write();
            }
        }

        private static Dictionary<string, Entry> Values
        {
            get
            {
                if (_values == null) Reload();
                return _values;
            }
        }

        private static void Write()
        {
            if (_values == null) return;
            var ints = new JsonObject();
            var floats = new JsonObject();
            var strings = new JsonObject();
            foreach (var p in _values)
            {
                if (p.Value.kind == Kind.Int) ints[p.Key] = p.Value.i;
                else if (p.Value.kind == Kind.Float) floats[p.Key] = p.Value.f;
                else strings[p.Key] = p.Value.s;
            }
            var root = new JsonObject { ["ints"] = ints, ["floats"] = floats, ["strings"] = strings };
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        private static void Set(string key, Entry entry)
        {
            Values[key] = entry;
            // Rewrites the whole file on every change, while Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the application quits.
            Write();
        }

        public static void SetInt(string key, int value) => Set(key, new Entry { kind = Kind.Int, i = value });
        public static void SetFloat(string key, float value) => Set(key, new Entry { kind = Kind.Float, f = value });
        public static void SetString(string key, string value) => Set(key, new Entry { kind = Kind.String, s = value ?? "" });

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out Entry e) && e.kind == Kind.Int ? e.i : defaultValue;

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out Entry e) && e.kind == Kind.Float ? e.f : defaultValue;

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) =>
            Values.TryGetValue(key, out Entry e) && e.kind == Kind.String ? e.s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }
    }

    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        private static readonly JsonSerializerOptions _options = CreateOptions(false);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            // With IncludeFields the serializer fills only public fields, so private fields marked
            // SerializeField are not read from the JSON, and nested classes are read without a
            // Serializable attribute; Unity reads such private fields and requires that attribute.
            object result = JsonSerializer.Deserialize(json, type, _options);
            FillMissing(result, 0, new HashSet<object>(ReferenceEqualityComparer.Instance));
            return result;
        }

        private static JsonSerializerOptions CreateOptions(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(KeepSerializableFieldsOnly);
            var options = new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = indented,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip,
                NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
                TypeInfoResolver = resolver,
            };
            options.Converters.Add(new EnumAsNumberConverter());
            return options;
        }

        // Fields only (no properties); members of engine object types, DateTime and delegates are left out.
        private static void KeepSerializableFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                JsonPropertyInfo p = info.Properties[i];
                bool isField = p.AttributeProvider is FieldInfo field && !field.IsDefined(typeof(NonSerializedAttribute));
                if (!isField || IsSkippedType(p.PropertyType)) info.Properties.RemoveAt(i);
            }
        }

        private static bool IsSkippedType(Type t)
        {
            Type element = ElementType(t) ?? t;
            return typeof(Object).IsAssignableFrom(element) || typeof(Delegate).IsAssignableFrom(element) ||
                   element == typeof(DateTime) || element == typeof(DateTimeOffset) || element == typeof(TimeSpan);
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) &&
            !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) &&
            !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;

        private static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
        }

        // After reading, null strings, arrays, lists and nested serializable objects become "", empty and new.
        private static void FillMissing(object obj, int depth, HashSet<object> seen)
        {
            if (obj == null || depth > MaxDepth) return;
            Type t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return;
            if (!t.IsValueType && !seen.Add(obj)) return;

            if (obj is IList list && (t.IsArray || ElementType(t) != null))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    object item = list[i];
                    Type elementType = ElementType(t);
                    if (item == null)
                    {
                        if (elementType == typeof(string)) item = "";
                        else if (IsSerializableClass(elementType)) item = Activator.CreateInstance(elementType);
                        else continue;
                        list[i] = item;
                    }
                    if (item.GetType().IsValueType) { FillMissing(item, depth + 1, seen); list[i] = item; }
                    else FillMissing(item, depth + 1, seen);
                }
                return;
            }

            foreach (FieldInfo f in SerializedFields(t))
            {
                Type ft = f.FieldType;
                if (IsSkippedType(ft)) continue;
                object value = f.GetValue(obj);
                if (value == null)
                {
                    if (ft == typeof(string)) value = "";
                    else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ElementType(ft) != null) value = Activator.CreateInstance(ft);
                    else if (IsSerializableClass(ft)) value = Activator.CreateInstance(ft);
                    else continue;
                    f.SetValue(obj, value);
                }
                if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum)
                {
                    FillMissing(value, depth + 1, seen);
                    f.SetValue(obj, value);
                }
                else
                {
                    FillMissing(value, depth + 1, seen);
                }
            }
        }

        // Enums are written as their numbers; numbers and names are both read.
        private class EnumAsNumberConverter : JsonConverterFactory
        {
            public override bool CanConvert(Type typeToConvert) => typeToConvert.IsEnum;

            public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options) =>
                (JsonConverter)Activator.CreateInstance(typeof(EnumConverter<>).MakeGenericType(typeToConvert));

            private class EnumConverter<TEnum> : JsonConverter<TEnum> where TEnum : struct, Enum
            {
                public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
                {
                    if (reader.TokenType == JsonTokenType.Number)
                        return (TEnum)Enum.ToObject(typeof(TEnum), reader.GetInt64());
                    if (reader.TokenType == JsonTokenType.String)
                    {
                        string s = reader.GetString();
                        if (long.TryParse(s, out long n)) return (TEnum)Enum.ToObject(typeof(TEnum), n);
                        if (Enum.TryParse(s, true, out TEnum value)) return value;
                    }
                    throw new JsonException("Cannot read " + typeof(TEnum).Name + " from " + reader.TokenType);
                }

                public override void Write(Utf8JsonWriter writer, TEnum value, JsonSerializerOptions options) =>
                    writer.WriteNumberValue(Convert.ToInt64(value));
            }
        }
    }

    public class WWW
    {
        public WWW(string url)
        {
            string path = url ?? "";
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                bytes = new byte[0];
            }
            isDone = true;
        }

        public bool isDone { get; }
        public byte[] bytes { get; }

        // Form encoding: spaces become '+'.
        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);
    }
}
