// Stand-in for JsonFx.Json 1.4 (the Unity fork with JsonConverter): JsonWriter, objects to JSON text with the 1.4 rules.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace JsonFx.Json
{
    /// <summary>
    /// Writes public fields and read/write properties (members equal to their [DefaultValue] left out),
    /// enums as their names, IDictionary as objects, other IEnumerable as arrays, types with a converter
    /// as the converter's dictionary. Every string value and every object key goes through the virtual
    /// Write(string), so a subclass decides quoting and escaping. Throws past MaxDepth (25) nested levels.
    /// </summary>
    public class JsonWriter : IDisposable
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        readonly TextWriter writer;
        readonly JsonWriterSettings settings;
        int depth;

        public JsonWriter(Stream output) : this(output, new JsonWriterSettings()) { }
        public JsonWriter(string outputFileName) : this(outputFileName, new JsonWriterSettings()) { }
        public JsonWriter(StringBuilder output) : this(output, new JsonWriterSettings()) { }
        public JsonWriter(TextWriter output) : this(output, new JsonWriterSettings()) { }
        public JsonWriter(Stream output, JsonWriterSettings settings)
            : this(new StreamWriter(output ?? throw new ArgumentNullException(nameof(output)), new UTF8Encoding(false)), settings) { }
        public JsonWriter(string outputFileName, JsonWriterSettings settings)
            : this(new StreamWriter(new FileStream(outputFileName, FileMode.Create, FileAccess.Write, FileShare.Read), new UTF8Encoding(false)), settings) { }
        public JsonWriter(StringBuilder output, JsonWriterSettings settings)
            : this(new StringWriter(output ?? throw new ArgumentNullException(nameof(output)), Inv), settings) { }
        public JsonWriter(TextWriter output, JsonWriterSettings settings)
        {
            writer = output ?? throw new ArgumentNullException(nameof(output));
            this.settings = settings ?? new JsonWriterSettings();
        }

        public TextWriter TextWriter => writer;

        /// <summary>Writes any value as JSON (null as the null literal).</summary>
        public void Write(object value)
        {
            WriteValue(value);
            if (depth == 0) writer.Flush();
        }

        /// <summary>Writes a string value or an object key, quoted and escaped.</summary>
        public virtual void Write(string value)
        {
            if (value == null) { writer.Write("null"); return; }
            writer.Write('"');
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': writer.Write("\\\""); break;
                    case '\\': writer.Write("\\\\"); break;
                    case '\b': writer.Write("\\b"); break;
                    case '\f': writer.Write("\\f"); break;
                    case '\n': writer.Write("\\n"); break;
                    case '\r': writer.Write("\\r"); break;
                    case '\t': writer.Write("\\t"); break;
                    default:
                        if (c < ' ') writer.Write("\\u" + ((int)c).ToString("x4", Inv));
                        else writer.Write(c);
                        break;
                }
            }
            writer.Write('"');
        }

        public void Dispose() { writer.Flush(); writer.Dispose(); }

        void WriteValue(object value)
        {
            if (value == null) { writer.Write("null"); return; }
            Type type = value.GetType();
            var conv = settings.GetConverter(type);
            if (conv != null) { WriteDictionary(conv.WriteJson(type, value)); return; }

            switch (value)
            {
                case string s: Write(s); return;
                case bool b: writer.Write(b ? "true" : "false"); return;
                case Enum e: Write(EnumName(e)); return;
                case char ch: Write(ch.ToString()); return;
                case float f:
                    if (float.IsNaN(f) || float.IsInfinity(f)) Write(f.ToString("r", Inv)); else writer.Write(f.ToString("r", Inv));
                    return;
                case double d:
                    if (double.IsNaN(d) || double.IsInfinity(d)) Write(d.ToString("r", Inv)); else writer.Write(d.ToString("r", Inv));
                    return;
                // Decimals here, and the longs the primitive branch below handles, are always bare
                // numbers; JsonFx 1.4 writes such a value as a quoted string when a double cannot
                // hold it exactly.
                case decimal m: writer.Write(m.ToString(Inv)); return;
                case DateTime dt: Write(dt.ToString("o", Inv)); return;
            }
            if (type.IsPrimitive) { writer.Write(((IFormattable)value).ToString(null, Inv)); return; }
            if (value is IDictionary dict) { WriteDictionary(dict); return; }
            if (value is IEnumerable list) { WriteArray(list); return; }
            WriteObject(value, type);
        }

        static string EnumName(Enum e) { return e.ToString(); }

        static string KeyText(object key)
        {
            if (key is string s) return s;
            if (key is Enum e) return EnumName(e);
            if (key is IFormattable f) return f.ToString(null, Inv);
            return key?.ToString();
        }

        void Enter()
        {
            if (++depth > settings.MaxDepth)
            {
                depth = 0;
                throw new JsonSerializationException("The maximum depth of " + settings.MaxDepth + " was exceeded. Check for cycles in the object graph.");
            }
        }

        void WriteDictionary(IDictionary dict)
        {
            Enter();
            writer.Write('{');
            bool first = true;
            foreach (DictionaryEntry e in dict) { WriteMember(KeyText(e.Key), e.Value, first); first = false; }
            Close('}', first);
        }

        void WriteObject(object value, Type type)
        {
            Enter();
            writer.Write('{');
            bool first = true;
            foreach (var m in JsonMember.Of(type))
            {
                object v = m.Get(value);
                if (m.IsDefault(v)) continue;
                WriteMember(m.Name, v, first);
                first = false;
            }
            Close('}', first);
        }

        void WriteArray(IEnumerable list)
        {
            Enter();
            writer.Write('[');
            bool first = true;
            foreach (object item in list)
            {
                if (!first) writer.Write(',');
                NewLine();
                WriteValue(item);
                first = false;
            }
            Close(']', first);
        }

        void WriteMember(string name, object value, bool first)
        {
            if (!first) writer.Write(',');
            NewLine();
            Write(name);
            writer.Write(settings.PrettyPrint ? ": " : ":");
            WriteValue(value);
        }

        void Close(char c, bool empty)
        {
            depth--;
            if (!empty) NewLine();
            writer.Write(c);
        }

        void NewLine()
        {
            if (!settings.PrettyPrint) return;
            writer.Write(settings.NewLine);
            for (int i = 0; i < depth; i++) writer.Write(settings.Tab);
        }
    }
}
