// Stand-in for MiniJSON (the single-file Unity JSON helper): Serialize of dictionaries, lists and plain values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Writes dictionaries as objects, lists as arrays, numbers invariantly; anything else as its ToString() string.</summary>
        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(sb, obj);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object v)
        {
            switch (v)
            {
                case null: sb.Append("null"); return;
                case string s: WriteString(sb, s); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case char c: WriteString(sb, c.ToString()); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case IDictionary dict:
                    sb.Append('{');
                    bool first = true;
                    foreach (DictionaryEntry e in dict)
                    {
                        if (!first) sb.Append(',');
                        WriteString(sb, e.Key.ToString()); sb.Append(':'); Write(sb, e.Value);
                        first = false;
                    }
                    sb.Append('}');
                    return;
                // Any IEnumerable becomes an array here, while MiniJSON takes only an IList as an
                // array and writes other enumerables as their quoted ToString() text.
                case IEnumerable list:
                    sb.Append('[');
                    bool firstItem = true;
                    foreach (var i in list) { if (!firstItem) sb.Append(','); Write(sb, i); firstItem = false; }
                    sb.Append(']');
                    return;
            }
            // Decimals keep their own invariant text, so 1.50m gives 1.50, where MiniJSON converts
            // a decimal to double and writes 1.5.
            if (v.GetType().IsPrimitive || v is decimal) sb.Append(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
            else WriteString(sb, v.ToString());
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
