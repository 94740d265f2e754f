/*
 * Wraps JsonFx for converting objects to JSON and back. VectorConverter and ColorConverter are
 * registered on both the writer and the reader settings, so colors travel as objects with named r,
 * g, b and a members. Serialize writes through CustomJsonWriter, which overrides how strings are
 * escaped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;
using JsonFx.Json;

/// <summary>
/// JSONのシリアライズ・デシリアライズ
/// </summary>
public static class JsonHelper
{
    /// <summary>
    /// prettyPrint is passed to JsonFx's PrettyPrint setting; the default false is used when the
    /// argument is omitted.
    /// </summary>
    public static string Serialize(object o, bool prettyPrint = false)
    {
        var builder = new StringBuilder();
        var settings = new JsonWriterSettings();
        settings.PrettyPrint = prettyPrint;
        settings.AddTypeConverter(new VectorConverter());
        settings.AddTypeConverter(new ColorConverter());
		
        var writer = new CustomJsonWriter(builder, settings);
        writer.Write(o);

        return builder.ToString();
    }

    /// <summary>
    /// The JSON text is read with the same converters that Serialize registers.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        var jsonString = json;
        var settings = new JsonReaderSettings();
        settings.AddTypeConverter(new VectorConverter());
        settings.AddTypeConverter(new ColorConverter());
        var reader = new JsonReader(jsonString, settings);
        T result = default(T);
        result = reader.Deserialize<T>();

        return result;
    }
}


public class ColorConverter : JsonConverter{
	public ColorConverter() {
	}
    public override bool CanConvert(Type t)
	{
        // Matches only the exact Color type.
        return t == typeof(Color);
    }
	
    public override Dictionary<string, object> WriteJson(Type type, object value)
	{
		// Produces an object with r, g, b and a members; for example, opaque red becomes r 1, g 0,
		// b 0, a 1.
		Color color = (Color)value;
        Dictionary<string, object> result = new Dictionary<string, object>();
        result.Add("r", color.r);
        result.Add("g", color.g);
        result.Add("b", color.b);
        result.Add("a", color.a);
        return result;
    }
	
    public override object ReadJson(Type type, Dictionary<string, object> value)
	{
		// All four keys must be present; a missing key makes the Dictionary indexer throw
		// KeyNotFoundException.
		Color color = new Color( CastFloat(value["r"]), CastFloat(value["g"]), CastFloat(value["b"]), CastFloat(value["a"]));
        return color;
    }
}

/// <summary>
/// The constructors only forward to JsonWriter; the class changes only how strings are written.
/// </summary>
public class CustomJsonWriter : JsonWriter {
    // コンストラクタ

    public CustomJsonWriter(Stream output) : base(output) { }

    public CustomJsonWriter(string outputFileName) : base(outputFileName) { }

    public CustomJsonWriter(StringBuilder output) : base(output) { }

    public CustomJsonWriter(TextWriter output) : base(output) { }

    public CustomJsonWriter(Stream output, JsonWriterSettings settings) : base(output, settings) { }

    public CustomJsonWriter(string outputFileName, JsonWriterSettings settings) : base(outputFileName, settings) { }

    public CustomJsonWriter(StringBuilder output, JsonWriterSettings settings) : base(output, settings) { }

    public CustomJsonWriter(TextWriter output, JsonWriterSettings settings) : base(output, settings) { }

    #region Value Writers

	public override void Write(string value)
	{
		// A null string is written as the quoted text "null", so it reads back as that text rather
		// than as a JSON null.
		if (value == null)
		{
			this.TextWriter.Write("\"null\"");
			return;
		}

        this.TextWriter.Write('\"');
		// Escapes backslash, double quote, \b, \f, \n, \r and \t; any other character, including
		// other control characters and non-ASCII, is written as is. Example: a"b becomes "a\"b".
		for (int i = 0; i < value.Length; i++)
		{
			char c = value[i];

			// special escapes for control characters
			switch (c)
			{
				case '\\':
                    this.TextWriter.Write("\\\\");
					break;
				case '"':
                    this.TextWriter.Write("\\\"");
					break;

				case '\b':
                    this.TextWriter.Write("\\b");
					break;
				case '\f':
                    this.TextWriter.Write("\\f");
					break;
				case '\n':
                    this.TextWriter.Write("\\n");
					break;
				case '\r':
                    this.TextWriter.Write("\\r");
					break;
				case '\t':
                    this.TextWriter.Write("\\t");
					break;

				default:
                    this.TextWriter.Write(c);
					break;
			}
		}
        this.TextWriter.Write('\"');
	}
    #endregion Value Writers
}
