/*
 * On Start, finds the scene object named by parameter.modelName and destroys each direct child
 * named CubemapHolderGroup_ plus a number other than useCubemapHolderGroupNo. With the default of
 * -1, every matching group is destroyed.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class StageScript : MonoBehaviour, IMonoBehaviorJsonSerializable
{
	public Parameter parameter = new Parameter();

	[Serializable]
	public class Parameter
	{
		public string	modelName = null;
		public int		useCubemapHolderGroupNo = -1;
	}

	public string Serialize()
	{
		return JsonHelper.Serialize(parameter, false);
	}

	public void Deserialize(string json)
	{
		parameter = JsonHelper.Deserialize<Parameter>(json);
	}

	void Start()
	{
		if (parameter.modelName != null){
			GameObject go = GameObject.Find(parameter.modelName);

			if (go != null){
				// 変な名前をあらかじめ用意しておいて、
				const string cmpattern = @"^CubemapHolderGroup_(?<spc>\s*)(?<num>\d+)";
				Regex rgcm = new Regex(cmpattern, RegexOptions.None);

				// Only direct children are collected, and they are copied into an array before any
				// is destroyed.
				Transform[] transforms = go.transform.Cast<Transform>().ToArray();

				foreach (Transform tran in transforms) {
					Match matchCm = rgcm.Match(tran.name);
					if (matchCm.Success
						&& int.Parse(matchCm.Groups["num"].Value) != parameter.useCubemapHolderGroupNo){
						GameObject.Destroy(tran.gameObject);
					}
				}
			}
		}
	}
}
