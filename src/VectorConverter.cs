/*
 * Converts Vector2 to a JSON object with x and y, and Vector3 with x, y and z, and reads them
 * back. WriteJson treats any type other than Vector2 as Vector3, so it relies on CanConvert having
 * admitted only these two. ReadJson indexes the keys directly, so a missing key throws
 * KeyNotFoundException. Each value goes through the base class's CastFloat.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Vector2 as {x,y} and Vector3 as {x,y,z}.
/// </summary>
public class VectorConverter : JsonConverter{
	public VectorConverter() {
	}
    public override bool CanConvert(Type t)
	{
        return t == typeof(Vector2) || t == typeof(Vector3);
    }
	
    public override Dictionary<string, object> WriteJson(Type type, object value)
	{
        Dictionary<string, object> result = new Dictionary<string, object>();
		if (type == typeof(Vector2)) {
			Vector2 v = (Vector2)value;
			result.Add("x", v.x);
			result.Add("y", v.y);
		} else {
			Vector3 v = (Vector3)value;
			result.Add("x", v.x);
			result.Add("y", v.y);
			result.Add("z", v.z);
		}
        return result;
    }
	
    public override object ReadJson(Type type, Dictionary<string, object> value)
	{
		if (type == typeof(Vector2)) {
			return new Vector2(CastFloat(value["x"]), CastFloat(value["y"]));
		}
		return new Vector3(CastFloat(value["x"]), CastFloat(value["y"]), CastFloat(value["z"]));
    }
}
