/*
 * Saves and restores the MonoBehaviour scripts of a GameObject hierarchy as JSON. Serializing
 * visits the root and then each child depth-first, recording for each object its name and, in
 * component order, each script's type name paired with the JSON text that script produces itself.
 * Deserializing walks the live hierarchy the same way and adds fresh components of the recorded
 * types to each object whose name matches a pack. Objects are matched only by name, not by
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System.Linq;
using System;

public static class MonoBehaviourJsonSerializer {

	public class JsonPack {
		public string objectName;
		/// <summary>
		/// A list rather than a dictionary keeps component order and lets one object carry two
		/// scripts of the same type.
		/// </summary>
		public List<Pair> scriptJsonDic = new List<Pair> ();

		public JsonPack() {}

		public JsonPack(string objectName, List<Pair> scriptDic) {
			this.objectName = objectName;
			this.scriptJsonDic = scriptDic;
		}

		public class Pair {
			public string key;
			public string value;

			public Pair() {
			}
			public Pair(string key, string value) {
				this.key = key;
				this.value = value;
			}
		}
	}

	public static string Serialize(GameObject rootObject, bool isDeleteComponent = false) {
		var jsonPackArray = SerializeJsonPack (rootObject, isDeleteComponent);
		return (JsonHelper.Serialize (jsonPackArray, false));
	}

	private static JsonPack[] SerializeJsonPack(GameObject rootObject, bool isDeleteComponent)
	{
		List<JsonPack> list = new List<JsonPack>();

		list.Add( new JsonPack(rootObject.name, SerializeGameObjectScript(rootObject, isDeleteComponent)) );

		for (int i=0; i < rootObject.transform.childCount; i++) {
			var childtransform = rootObject.transform.GetChild (i);
			list.AddRange (SerializeJsonPack(childtransform.gameObject, isDeleteComponent));
		}
		return list.ToArray();
	}

	private static List<JsonPack.Pair> SerializeGameObjectScript(GameObject obj, bool isDeleteComponent) {
		var resultlist = new List<JsonPack.Pair> ();

		var componentArray = obj.GetComponents<MonoBehaviour> ();
		MonoBehaviour currentSerializeScript = null;
		try {
			foreach (var script in componentArray) {
				currentSerializeScript = script;
				// Every MonoBehaviour on the object must implement IMonoBehaviorJsonSerializable.
				// A failed cast, or any exception from a script's own Serialize, lands in the
				// catch below with the same message.
				var jscript = (IMonoBehaviorJsonSerializable)script;
				resultlist.Add(new JsonPack.Pair(script.GetType ().FullName, jscript.Serialize ()));
			}

			// Deletion runs only after every script has serialized, so a failure leaves the object
			// untouched.
			if (isDeleteComponent) {
				foreach(var component in componentArray) {
					UnityEngine.Object.DestroyImmediate (component, true);
				}
			}
		}
		catch(System.Exception) {
			throw new System.Exception ("Found IJsonSerializable not implement MonoBehavior! ScriptName:" + currentSerializeScript.GetType ().FullName);
		}

		return resultlist;
	}

	public static void Deserialize(GameObject rootObject, string json) {
		JsonPack[] packArray = JsonHelper.Deserialize<JsonPack[]> (json);
		Deserialize (rootObject, packArray);
	}

	private static void Deserialize (GameObject rootObject, JsonPack[] jsonPackArray) {
		foreach (var pack in jsonPackArray) {
			// Only the first pack with a matching name is used, so objects sharing a name all
			// receive that pack's scripts. Existing components are kept, not replaced.
			if (rootObject.name == pack.objectName) {
				foreach (var scriptJson in pack.scriptJsonDic) {
					var jscript = (IMonoBehaviorJsonSerializable)rootObject.AddComponent(scriptJson.key);

					jscript.Deserialize (scriptJson.value);
				}
				break;
			}
		}

		for (int i = 0; i < rootObject.transform.childCount; i++) {
			var childtransform = rootObject.transform.GetChild (i);
			MonoBehaviourJsonSerializer.Deserialize (childtransform.gameObject, jsonPackArray);
		}
	}

}
