// Stand-in for UnityEngine's JsonUtility (the Unity engine is not here): Unity's field rules and output format; parsing by Newtonsoft.Json.
#pragma warning disable SYSLIB0050 // Unity's [Serializable]/[NonSerialized] rules read the type and field flags
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Unity also has ToJson(obj, prettyPrint) for indented output; this stub has only the
        /// compact form.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object o = FromJson(json, typeof(T));
            return o == null ? default(T) : (T)o;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException("type");
            JToken tok;
            try
            {
                using (JsonTextReader r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    tok = JToken.ReadFrom(r);
            }
            catch (JsonReaderException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            JObject jo = tok as JObject;
            if (jo == null) throw new ArgumentException("JSON must represent an object type.");
            // Unity throws here for MonoBehaviour and ScriptableObject types, which it cannot
            // create from JSON; this stub builds them through Create like any other type.
            object obj = Create(type);
            Populate(obj, jo, 0);
            return obj;
        }

        // Public and [SerializeField] instance fields, base class first, of types Unity serializes.
        private static FieldInfo[] Fields(Type t)
        {
            lock (s_Fields)
            {
                FieldInfo[] res;
                if (s_Fields.TryGetValue(t, out res)) return res;
                List<Type> chain = new List<Type>();
                for (Type b = t; b != null && b != typeof(object) && !IsEngineObjectBase(b); b = b.BaseType) chain.Insert(0, b);
                List<FieldInfo> list = new List<FieldInfo>();
                foreach (Type b in chain)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType, true))
                            list.Add(f);
                return s_Fields[t] = list.ToArray();
            }
        }

        private static bool IsEngineObjectBase(Type b) { return b.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(b); }

        private static bool CanSerialize(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            Type e = ElementType(t);
            if (e != null) return allowCollection && CanSerialize(e, false);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;  // Vector3, Color, ...
            if ((t.Attributes & TypeAttributes.Serializable) == 0 || t.IsAbstract || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.Namespace == null || !t.Namespace.StartsWith("System");
        }

        // Element type of T[] or List<T>, else null.
        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        private static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        private static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            sb.Append('{');
            if (depth <= MaxDepth)
            {
                bool first = true;
                foreach (FieldInfo f in Fields(obj.GetType()))
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, f.Name);
                    sb.Append(':');
                    WriteValue(sb, f.FieldType, f.GetValue(obj), depth + 1);
                }
            }
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, Type t, object v, int depth)
        {
            if (t == typeof(string)) WriteString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t == typeof(float)) sb.Append(Real(((float)v).ToString("R", Inv)));
            else if (t == typeof(double)) sb.Append(Real(((double)v).ToString("R", Inv)));
            else if (t == typeof(char)) sb.Append((int)(char)v);
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v, Inv).ToString(Inv));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, Inv));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                Object o = (Object)v;
                sb.Append("{\"instanceID\":").Append(o != null ? o.GetInstanceID() : 0).Append('}');
            }
            else if (ElementType(t) != null)
            {
                sb.Append('[');
                IList list = (IList)v;
                if (list != null)
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        WriteValue(sb, ElementType(t), list[i], depth);
                    }
                sb.Append(']');
            }
            else WriteObject(sb, v ?? Create(t), depth);
        }

        // Unity writes whole floats with ".0".
        private static string Real(string s)
        {
            return s.IndexOf('.') < 0 && s.IndexOf('E') < 0 && s.IndexOf('N') < 0 && s.IndexOf('I') < 0 ? s + ".0" : s;
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // Overwrites only the fields the JSON names; unknown keys are ignored.
        private static void Populate(object obj, JObject jo, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                JToken v;
                if (jo.TryGetValue(f.Name, out v)) f.SetValue(obj, Read(v, f.FieldType, f.GetValue(obj), depth + 1));
            }
        }

        private static object Read(JToken v, Type t, object existing, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t)) return existing;  // object references are not restored
            JValue jv = v as JValue;
            if (t == typeof(string))
            {
                if (v.Type == JTokenType.Null) return "";
                return v.Type == JTokenType.String ? (string)v : v.ToString(Formatting.None);
            }
            if (t.IsEnum) return jv != null && jv.Value != null ? Enum.ToObject(t, Convert.ToInt64(jv.Value, Inv)) : existing;
            if (t.IsPrimitive) return jv != null && jv.Value != null ? Convert.ChangeType(jv.Value, t, Inv) : existing;
            Type e = ElementType(t);
            if (e != null)
            {
                JArray ja = v as JArray;
                int n = ja != null ? ja.Count : 0;
                IList list = t.IsArray ? (IList)Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    object item = Read(ja[i], e, e.IsValueType ? Activator.CreateInstance(e) : null, depth);
                    if (t.IsArray) list[i] = item; else list.Add(item);
                }
                return list;
            }
            object target = existing ?? Create(t);
            JObject jo = v as JObject;
            if (jo != null && depth <= MaxDepth) Populate(target, jo, depth);
            return target;
        }
    }
}
