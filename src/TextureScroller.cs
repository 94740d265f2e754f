/*
 * Scrolls the main texture of one named renderer under this object at a constant UV speed per
 * second. Start finds the first transform named partsname and swaps its shared material for a
 * private copy. Update advances the offset on that copy, and OnDestroy restores the original
 * shared material and destroys the copy.
 */
using System;
using UnityEngine;

public class TextureScroller : MonoBehaviour, IMonoBehaviorJsonSerializable
{
	public Parameter parameter = new Parameter();

	[Serializable]
	public class Parameter
	{
		public float xmove;
		public float ymove;
		public string partsname = null;
	}

	public string Serialize()
	{
		return JsonHelper.Serialize(parameter, false);
	}

	public void Deserialize(string json)
	{
		parameter = JsonHelper.Deserialize<Parameter>(json);
	}

	void Start ()
	{
		// An empty name, or zero speed on both axes, stops the setup before any material is
		// copied.
		if (parameter.partsname == null
		    || parameter.partsname.Length == 0
			|| (parameter.xmove == 0
			&& parameter.ymove == 0))
		{
			return;
		}
		var transforms = gameObject.GetComponentsInChildren<Transform>();
		foreach (var transform in transforms) {
			if (transform.name == parameter.partsname) {
				var obj = transform.gameObject;
				this.ren = obj.renderer;
				if (this.ren != null) {
					smat_org = this.ren.sharedMaterial;
					this.valid = (smat_org != null && smat_org.HasProperty("_MainTex"));
					if (this.valid) {
						// Working on a copy keeps other renderers that share the original material
						// from scrolling too.
						this.smat = new Material(smat_org);
						this.ren.sharedMaterial = this.smat;
					}
				}
				break;
			}
		}
	}

	private float xoffset = 0;
	private float yoffset = 0;
	private bool valid = false;
	private Renderer ren;
	private Material smat;
	private	Material smat_org;

	void Update ()
	{
		if (!this.valid) {
			return;
		}
		
		var delta = Time.deltaTime;
		// Offsets wrap into 0..1; xmove 0.5 at 60 frames per second adds about 0.0083 each frame.
		xoffset = Mathf.Repeat(xoffset + delta * parameter.xmove, 1f);
		yoffset = Mathf.Repeat(yoffset + delta * parameter.ymove, 1f);
		
		smat.SetTextureOffset("_MainTex", new Vector2(xoffset, yoffset));
	}

	void OnDestroy()
	{
		if (smat != null) {
			ren.sharedMaterial = this.smat_org;
			DestroyImmediate(smat);
		}
	}
}
