using UnityEngine;

/// <summary>
/// On a car part: the texture-blend plane whose baked texture the part shows.
/// </summary>
public class TexBlendPointer : MonoBehaviour
{
	public GameObject texBlendObject;
}
