// Stand-in for JsonFx.Json 1.4 (the Unity fork with JsonConverter): converters, settings and exceptions.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JsonFx.Json
{
    /// <summary>Maps a type to and from a JSON object held as a Dictionary&lt;string,object&gt;.</summary>
    public abstract class JsonConverter
    {
        public abstract bool CanConvert(Type t);
        public abstract Dictionary<string, object> WriteJson(Type type, object value);
        public abstract object ReadJson(Type type, Dictionary<string, object> value);

        public float CastFloat(object o) { return o == null ? 0f : Convert.ToSingle(o, CultureInfo.InvariantCulture); }
    }

    public class JsonSerializationException : InvalidOperationException
    {
        public JsonSerializationException(string message) : base(message) { }
        public JsonSerializationException(string message, Exception inner) : base(message, inner) { }
    }

    public class JsonDeserializationException : JsonSerializationException
    {
        public int Index { get; }
        public JsonDeserializationException(string message, int index) : base(message + " (at " + index + ")") { Index = index; }
        public JsonDeserializationException(string message, int index, Exception inner) : base(message + " (at " + index + ")", inner) { Index = index; }
    }

    public class JsonReaderSettings
    {
        readonly List<JsonConverter> converters = new List<JsonConverter>();
        public virtual void AddTypeConverter(JsonConverter converter) { converters.Add(converter); }
        public virtual JsonConverter GetConverter(Type type)
        {
            foreach (var c in converters) if (c.CanConvert(type)) return c;
            return null;
        }
    }

    public class JsonWriterSettings
    {
        readonly List<JsonConverter> converters = new List<JsonConverter>();
        public virtual bool PrettyPrint { get; set; }
        public virtual string Tab { get; set; } = "\t";
        public virtual string NewLine { get; set; } = Environment.NewLine;
        public virtual int MaxDepth { get; set; } = 25;
        public virtual void AddTypeConverter(JsonConverter converter) { converters.Add(converter); }
        public virtual JsonConverter GetConverter(Type type)
        {
            foreach (var c in converters) if (c.CanConvert(type)) return c;
            return null;
        }
    }
}
