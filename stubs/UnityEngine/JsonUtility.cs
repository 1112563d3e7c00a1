// Stand-in for UnityEngine.JsonUtility (Unity engine): the fields Unity serializes (public or [SerializeField], nested [Serializable] types, arrays, List<T>) to and from JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            // Any type that can be constructed is created here, MonoBehaviour and ScriptableObject
            // types included, while Unity throws an ArgumentException for types derived from
            // UnityEngine.Object.
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // Malformed JSON throws the JsonException of System.Text.Json here, while Unity throws
            // an ArgumentException.
            using (JsonDocument doc = JsonDocument.Parse(json)) ReadInto(objectToOverwrite, doc.RootElement);
        }

        // base-class fields first, as Unity orders them; the engine's own base classes have none
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(World.IsSerialized);
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue(float.IsFinite((float)v) ? (float)v : 0f);
            else if (t == typeof(double)) w.WriteNumberValue(double.IsFinite((double)v) ? (double)v : 0.0);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(Convert.ToDecimal(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (v is IList || t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null) foreach (object item in (IList)v) WriteValue(w, item, element);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Activator.CreateInstance(t, true));
        }

        static void ReadInto(object obj, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON parse error: Invalid value.");
            foreach (FieldInfo f in Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement p)) f.SetValue(obj, ReadValue(p, f.FieldType, f.GetValue(obj)));
        }

        static object ReadValue(JsonElement p, Type t, object existing)
        {
            if (t == typeof(string)) return p.ValueKind == JsonValueKind.String ? p.GetString() : p.ToString();
            if (t == typeof(bool)) return p.ValueKind == JsonValueKind.True;
            if (t.IsEnum) return Enum.ToObject(t, (long)p.GetDouble());
            if (t.IsPrimitive) return Convert.ChangeType(p.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (t.IsArray || typeof(IList).IsAssignableFrom(t))
            {
                Type element = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = p.EnumerateArray().Select(x => ReadValue(x, element, null)).ToList();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object obj = existing ?? Activator.CreateInstance(t, true);
            ReadInto(obj, p);
            return obj;
        }
    }
}
