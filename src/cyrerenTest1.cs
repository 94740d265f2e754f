/*
 * Manual checks of URL probing and JSON deserialization; Awake adds the WebCheckURL component that
 * test1_1 looks up, and Start runs only test2_1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Net;

public class cyrerenTest1 : MonoBehaviour {

	[SerializeField]
	private string URL = "http:";

	private void test(){

		System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL);
		req.Method = "HEAD";


		// GetResponse blocks this frame until the HEAD reply arrives and throws WebException for
		// error statuses.
		System.Net.HttpWebResponse res = (System.Net.HttpWebResponse)req.GetResponse();

	}

	private void test1_1(){
		GetComponent<WebCheckURL>().IsExistUrlAsync(URL, (bool result) => 
		{
		});

	}

	[System.Serializable]
	private class Test2
	{
		public string eventID;
		public Dictionary<string,object> args;
	}
	private void test2(){
		string json = "{\"eventID\":\"OnChangeMaterialPartsSelect\",\"args\":{\"have_id\":12,\"selected\":false}}";

		Test2 bindJson = JsonHelper.Deserialize<Test2>(json);
		
	}
	
	private void  test2_1(){
		string json = "{\"eventID\":\"OnTestArray\",\"args\":{\"empty\":[],\"element\":[10,20]}}";

		Test2 bindJson = JsonHelper.Deserialize<Test2>(json);
		int[] emptys = parseIntArray(bindJson.args["empty"]);
		int[] elements = parseIntArray(bindJson.args["element"]);
	}

	/// <summary>
	/// Parses the int array.
	/// </summary>
	/// <returns>The int array.</returns>
	/// <param name="obj">Object.</param>
	private int[] parseIntArray(object obj){
		int[] ret;
		// An object[] is accepted only when empty, giving new int[0]; a non-empty object[] throws
		// InvalidCastException, and any other value must already be an int[].
		if(obj.GetType() == typeof(object[])){
			object[] objs = (object[])obj;
			if(objs.Length == 0){
				ret = new int[0];
			}else{
				throw new System.InvalidCastException();
			}
		}else{
			ret = (int[])obj;
		}
		return ret;
	}




	// Use this for initialization
	void Start ()
	{

		test2_1();
		

	}

	void Awake ()
	{
		// Added in Awake so the component exists before any GetComponent call in test1_1.
		gameObject.AddComponent<WebCheckURL>();

	}



}
