using UnityEngine;

/// <summary>
/// The ready camera's intro: it moves from its offset pose to the start pose over the animation
/// length; skipping jumps to the start pose. Its parameters come with the stage.
/// </summary>
[RequireComponent(typeof(Camera))]
public class StartCameraOffsetScript : MonoBehaviour, IMonoBehaviorJsonSerializable
{
	[System.Serializable]
	public class Parameter
	{
		public float animationLength = 3f;
		public float[] offset = { 0f, 4f, 12f };		// 開始時の位置(スタート位置から)
	}

	public Parameter parameter = new Parameter();
	float time;
	Vector3 startPosition;

	public string Serialize()
	{
		return JsonHelper.Serialize(parameter, false);
	}

	public void Deserialize(string json)
	{
		parameter = JsonHelper.Deserialize<Parameter>(json);
	}

	public float GetAnimationLength()
	{
		return parameter.animationLength;
	}

	public void ChangeToStartCamera()
	{
		time = parameter.animationLength;
		transform.localPosition = startPosition;
	}

	void Start()
	{
		startPosition = transform.localPosition;
		transform.localPosition = startPosition + new Vector3(parameter.offset[0], parameter.offset[1], parameter.offset[2]);
	}

	void Update()
	{
		if (time >= parameter.animationLength)
		{
			return;
		}
		time += Time.deltaTime;
		float rate = Mathf.Clamp01(time / parameter.animationLength);
		Vector3 offset = new Vector3(parameter.offset[0], parameter.offset[1], parameter.offset[2]);
		transform.localPosition = startPosition + offset * (1f - rate);
	}
}
