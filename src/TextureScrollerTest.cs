using UnityEngine;

/// <summary>
/// テクスチャスクロール.
/// </summary>
public class TextureScrollerTest : MonoBehaviour
{
    /// <summary>
    /// テクスチャのスクロール速度X.
    /// </summary>
    public float xmove;

    /// <summary>
    /// テクスチャのスクロール速度Y.
    /// </summary>
    public float ymove;

    /// <summary>
    /// オフセットX.
    /// </summary>
    private float xoffset;

    /// <summary>
    /// オフセットY.
    /// </summary>
    private float yoffset;

    /// <summary>
    /// 有効フラグ.
    /// </summary>
    private bool valid;

    /// <summary>
    /// マテリアル.
    /// </summary>
    private Material mat;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        Renderer renderer = this.gameObject.renderer;
        if (renderer != null)
        {
            this.mat = renderer.material;
            if (this.mat != null)
            {
                this.valid = this.mat.HasProperty("_MainTex");
            }
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (this.valid)
        {
            float dt = Time.deltaTime;

            // Repeat keeps the offset within [0,1), e.g. 0.9 + 0.3 gives 0.2, so the float never
            // grows large.
            this.xoffset = Mathf.Repeat(this.xoffset + this.xmove * dt, 1.0f);
            this.yoffset = Mathf.Repeat(this.yoffset + this.ymove * dt, 1.0f);

            this.mat.SetTextureOffset ("_MainTex", new Vector2(this.xoffset, this.yoffset));
        }
    }

    void OnDestroy ()
    {
        Renderer renderer = this.gameObject.renderer;
        if (renderer != null)
        {
            // The material is only the instance Start obtained if the renderer still exists.
            // Accessing .material makes an instance if there isn't one, and it is destroyed here.
            DestroyImmediate (renderer.material);
        }
    }
}
