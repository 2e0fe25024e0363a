// Stands in for JsonFx.Json (v1 API: JsonReader, JsonWriter, JsonWriterSettings,
// JsonDeserializationException), handing the work on to Newtonsoft.Json with JsonFx's rules:
// public fields and public read/write properties by their own names, except [JsonIgnore] ones, enums by name, unknown members
// ignored, and untyped values read as Dictionary<string, object> / object[].
// (JsonFileSystem and IJsonFileSystem are the game maker's own additions and live in src.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    /// <summary>Marks a public field or property that is neither written nor read.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonIgnoreAttribute : Attribute { }

    public class JsonWriterSettings
    {
        public bool PrettyPrint { get; set; }
    }

    public class JsonSerializationException : InvalidOperationException
    {
        public JsonSerializationException(string message, Exception inner) : base(message, inner) { }
    }
    public class JsonDeserializationException : JsonSerializationException
    {
        public JsonDeserializationException(string message, Exception inner) : base(message, inner) { }
    }

    public class JsonWriter : IDisposable
    {
        readonly TextWriter output; readonly JsonWriterSettings settings;
        public JsonWriter(StringBuilder output) : this(output, new JsonWriterSettings()) { }
        public JsonWriter(StringBuilder output, JsonWriterSettings settings) { this.output = new StringWriter(output); this.settings = settings; }

        public void Write(object value)
        {
            var s = JsonFxRules.Serializer(); s.Formatting = settings.PrettyPrint ? Formatting.Indented : Formatting.None;
            s.Serialize(output, value); output.Flush();
        }
        public static string Serialize(object value) { var sb = new StringBuilder(); using (var w = new JsonWriter(sb)) w.Write(value); return sb.ToString(); }
        public void Dispose() => output.Dispose();
    }

    public class JsonReader
    {
        public static T Deserialize<T>(string value) => (T)Deserialize(value, typeof(T));
        public static object Deserialize(string value, Type type)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            try { using (var r = new JsonTextReader(new StringReader(value))) return JsonFxRules.Serializer().Deserialize(r, type ?? typeof(object)); }
            catch (JsonException e) { throw new JsonDeserializationException(e.Message, e); }
        }
    }

    static class JsonFxRules
    {
        public static JsonSerializer Serializer()
        {
            var s = new JsonSerializer { ContractResolver = new Resolver(), MissingMemberHandling = MissingMemberHandling.Ignore, ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            s.Converters.Add(new StringEnumConverter()); s.Converters.Add(new Untyped());
            return s;
        }

        /// <summary>Public fields and public get/set properties (anonymous types keep their read-only ones), less [JsonIgnore] ones.</summary>
        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                bool anon = t.Name.Contains("AnonymousType");
                return base.GetSerializableMembers(t).Where(m => !m.IsDefined(typeof(JsonIgnoreAttribute), true)).Where(m => m is FieldInfo f ? f.IsPublic : m is PropertyInfo p && p.GetGetMethod() != null && (anon || p.GetSetMethod() != null) && p.GetIndexParameters().Length == 0).ToList();
            }
        }

        /// <summary>Values read into object: objects as Dictionary&lt;string, object&gt;, arrays as object[], numbers as int, long or double.</summary>
        class Untyped : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(object);
            public override bool CanWrite => false;
            public override void WriteJson(Newtonsoft.Json.JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
            public override object ReadJson(Newtonsoft.Json.JsonReader r, Type t, object existing, JsonSerializer s) => Read(Newtonsoft.Json.Linq.JToken.Load(r));
            static object Read(Newtonsoft.Json.Linq.JToken j)
            {
                switch (j)
                {
                    case Newtonsoft.Json.Linq.JObject o: return o.Properties().ToDictionary(p => p.Name, p => Read(p.Value));
                    case Newtonsoft.Json.Linq.JArray a: return a.Select(Read).ToArray();
                    case Newtonsoft.Json.Linq.JValue v when v.Value is long l: return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                    case Newtonsoft.Json.Linq.JValue v: return v.Value;
                    default: return null;
                }
            }
        }
    }
}
