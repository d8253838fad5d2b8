// Stand-in for the Unity engine: JsonUtility. Own code written from what src/ calls; Unity itself
// is not rebuilt. Public and [SerializeField] fields, arrays, lists, enums and nested
// [Serializable] classes; a null array or string is written empty, as Unity writes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Maps objects to and from JSON by reflection over public and [SerializeField] fields, writing
    /// with Utf8JsonWriter and reading with JsonDocument. FromJson builds a new instance through a
    /// parameterless constructor, so fields absent from the JSON keep their initial values, and
    /// array fields are read through a List first.
    /// </summary>
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Writable(f.FieldType))
                {
                    yield return f;
                }
            }
        }

        static bool Writable(Type t)
        {
            if (t.IsArray)
            {
                return Writable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Writable(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t));
        }

        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteObject(w, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, obj == null ? null : f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? string.Empty);
            }
            else if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t == typeof(float) || t == typeof(double))
            {
                w.WriteNumberValue(Convert.ToDouble(v));
            }
            else if (t.IsPrimitive)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t.IsArray || t.IsGenericType)
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (object item in (IEnumerable)v)
                    {
                        WriteValue(w, item, e);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, v, t);
            }
        }

        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (T)ReadObject(doc.RootElement, typeof(T));
            }
        }

        static object ReadObject(JsonElement e, Type type)
        {
            object obj = Activator.CreateInstance(type);
            foreach (FieldInfo f in Fields(type))
            {
                if (e.TryGetProperty(f.Name, out JsonElement v))
                {
                    f.SetValue(obj, ReadValue(v, f.FieldType));
                }
            }
            return obj;
        }

        static object ReadValue(JsonElement v, Type t)
        {
            if (t == typeof(string))
            {
                return v.GetString();
            }
            if (t == typeof(bool))
            {
                return v.GetBoolean();
            }
            if (t.IsEnum)
            {
                return Enum.ToObject(t, v.GetInt64());
            }
            if (t.IsPrimitive)
            {
                return Convert.ChangeType(v.GetDouble(), t);
            }
            if (t.IsArray || t.IsGenericType)
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(ReadValue(item, e));
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array arr = Array.CreateInstance(e, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            return ReadObject(v, t);
        }
    }
}
