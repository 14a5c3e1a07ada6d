// Stand-in for Unity's JsonUtility: serialized fields only (public or [SerializeField]), enums as numbers,
// lists and arrays, nested [Serializable] classes and structs, ISerializationCallbackReceiver.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                WriteObject(writer, obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            Type type = typeof(T);
            // Unity's FromJson throws for ScriptableObject types, which only FromJsonOverwrite
            // accepts; this stub creates an instance and fills it.
            object obj = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadObject(doc.RootElement, objectToOverwrite);
            }
        }

        static void WriteObject(Utf8JsonWriter w, object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (FieldInfo f in Object.SerializedFields(obj.GetType()))
            {
                // Unity writes a UnityEngine.Object reference as its instance ID; this stub leaves
                // such fields out.
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (v == null)
            {
                if (t == typeof(string)) w.WriteStringValue("");
                else if (t.IsArray || typeof(IList).IsAssignableFrom(t)) { w.WriteStartArray(); w.WriteEndArray(); }
                else WriteObject(w, Activator.CreateInstance(t, true));
                return;
            }
            switch (v)
            {
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case long l: w.WriteNumberValue(l); return;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); return;
                case IConvertible c when t.IsPrimitive: w.WriteNumberValue(c.ToInt64(null)); return;
                case IList list:
                    // Unity's serializer skips a list or array held directly in another list or
                    // array; this stub writes and reads such nesting.
                    Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    w.WriteStartArray();
                    foreach (object o in list) WriteValue(w, o, item);
                    w.WriteEndArray();
                    return;
                default: WriteObject(w, v); return;
            }
        }

        static void ReadObject(JsonElement e, object obj)
        {
            foreach (FieldInfo f in Object.SerializedFields(obj.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement value) && !typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
                }
            }
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object ReadValue(JsonElement e, Type t, object existing)
        {
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(double)) return e.GetDouble();
            if (t.IsPrimitive) return Convert.ChangeType(e.GetInt64(), t);
            if (t.IsArray)
            {
                var array = Array.CreateInstance(t.GetElementType(), e.GetArrayLength());
                int i = 0;
                foreach (JsonElement x in e.EnumerateArray()) array.SetValue(ReadValue(x, t.GetElementType(), null), i++);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in e.EnumerateArray()) list.Add(ReadValue(x, t.GetGenericArguments()[0], null));
                return list;
            }
            object obj = existing ?? Activator.CreateInstance(t, true);
            ReadObject(e, obj);
            return obj;
        }
    }
}
