/*
 * Bakes one texture per group of car parts by rendering a hidden plane with an offscreen
 * orthographic camera, then sets the result as the main texture of the matching part renderers.
 * TextureBlendScript scans its own hierarchy at start. TextureSizes entries give a render size per
 * suffix, each child named TexBlendObj_… becomes a TextureBlendSubScript keyed by its suffix, and
 * PartsNames entries attach renderers to the sub-scripts whose keys end with a given suffix.
 * Generation runs on the first LateUpdate, when the static anisoLevel changes, or through
 * GenarateAll. Baked textures are named with the owner's name plus a colon, which is how later
 * passes find and release them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Runs in the editor as well, but Start sets abortEditmode outside play mode unless RunInEditmode
/// is set, and every later callback then returns at once.
/// </summary>
[ExecuteInEditMode]
public class TextureBlendScript : MonoBehaviour
{
    /// <summary>
    /// Each entry has the form "key:size", for example "Set1_Body:512"; an entry that does not
    /// split into exactly two parts is skipped.
    /// </summary>
    public List<string> TextureSizes;
    private Dictionary<string, string> sizes;

    public List<string> PartsNames;
    /// <summary>
    /// Sub-scripts keyed by the suffix built in SearchTexBlendObj, such as "12Body"; a later object
    /// with the same suffix replaces the earlier one.
    /// </summary>
    private Dictionary<string, TextureBlendSubScript> tbss;
    /// <summary>
    /// TexBlendObj children whose suffix starts with optional digits and then RacingAero;
    /// Body2Bonnet uses them as extra copy targets in racing mode.
    /// </summary>
    private List<GameObject> racingAeros;
    private bool isRacing;

    public string TextureSetName;
    /// <summary>
    /// Set-name prefixes from TextureSizes keys, for the first and the last entry that contains an
    /// underscore after its first character.
    /// </summary>
    private string TextureSetNameFirst;
    private string TextureSetNameLast;
    public bool RunInEditmode;
    private bool abortEditmode;
    private bool firstUpdate = true;
    private int nFrame;

    private char[] delim = new char[] { ':' };

    [SerializeField]
    private bool stickerOn = true;
    private Vector3 posi0;
    private bool generated;
    private bool generated2;

    public string ImageFolder;
    public bool debugOn;
    public bool isGarageOrCapture;

    /// <summary>
    /// Shared by every instance. Baked textures use this level only in garage or capture scenes,
    /// and changing it at runtime triggers a rebake.
    /// </summary>
    public static int anisoLevel = 3;
    private static int prevAnisoLevel;

    void Start()
    {
        // Both flags are read once here, so toggling RunInEditmode later has no effect until Start
        // runs again.
        abortEditmode = !RunInEditmode && !Application.isPlaying;

        if (abortEditmode)
        {
            return;
        }

        //以下、親子を探索する。
        init_all();
    }

    private void init_all()
    {
        prevAnisoLevel = anisoLevel;

        // With a Garage-tagged root the scene counts as garage. Otherwise the flag ends with the
        // result for the last top-level object checked.
        var garageRoot = UtilValsarel.FindTopGameObjectWithTag("Garage");
        if (garageRoot == null)
        {
            var tops = UtilValsarel.FindTopGameObjects();
            foreach (var top in tops)
            {
                isGarageOrCapture = (top.GetComponent<CarCaptureController>() != null);
            };
        }
        else
        {
            isGarageOrCapture = true;
        }

        sizes = new Dictionary<string, string>();
        tbss = new Dictionary<string, TextureBlendSubScript>();
        racingAeros = new List<GameObject>();

        // The order matters. SearchTexBlendObj looks up sizes filled by LoadSizes, and SearchParts
        // attaches parts only to sub-scripts already in tbss.
        LoadSizes();
        SearchTexBlendObj(transform);
        SearchParts(transform);
    }

    private void LoadSizes()
    {
        foreach (string s in TextureSizes)
        {
            if (s == null) continue;

            // Example: "Set1_Body:512" gives key "Set1_Body" and size "512". A duplicate key makes
            // Dictionary.Add throw, which ends the loop.
            string[] ss = s.Split(delim);
            if (ss == null || ss.Length != 2)
            {
                continue;
            }
            sizes.Add(ss[0], ss[1]);

            // Overwritten on every entry, so the last valid entry decides racing mode.
            isRacing = ss[0].StartsWith("_RacingAero");

            string name = ss[0];
            // The search starts at index 1, so a leading underscore is not taken as the separator.
            // For "Set1_Body", k is 4 and the prefix is "Set1".
            int k = name.IndexOf("_", 1);
            if (k > 0)
            {
                TextureSetNameLast = name.Substring(0, k);
                if (TextureSetNameFirst == null)
                {
                    TextureSetNameFirst = TextureSetNameLast;
                }
            }
        }
    }
    /// <summary>
    /// Walks every descendant depth-first and creates a sub-script for each TexBlendObj child that
    /// has a size entry.
    /// </summary>
    private void SearchTexBlendObj(Transform mtra)
    {
        // The greedy \d* backtracks so that \w+ keeps at least one character. "TexBlendObj_12Body"
        // gives tid "12" and suffix "Body", while "TexBlendObj_123" gives tid "12" and suffix "3".
        Regex regex = new Regex(@"^TexBlendObj_(?<tid>\d*)(?<suffix>\w+)$");

        foreach (Transform tra in mtra)
        {
            string name = tra.name.Trim();
            if (name != null)
            {
                Match m = regex.Match(name);
                if (m.Success)
                {
                    int ti;
                    // An empty tid fails to parse and leaves ti at 0, so "TexBlendObj_Body"
                    // becomes suffix "0Body". Leading zeros are lost: "01Body" becomes "1Body".
                    int.TryParse(m.Groups["tid"].Value, out ti);
                    string suffix = "" + ti + m.Groups["suffix"].Value;
                    if (Regex.IsMatch(suffix, "^\\d*RacingAero"))
                    {
                        racingAeros.Add(tra.gameObject);
                    }

                    // A suffix with no entry in sizes throws KeyNotFoundException. It is
                    // swallowed, so that object gets no sub-script, although it may already be
                    // listed in racingAeros.
                    try
                    {
                        string sizestr = sizes[suffix];
                        TextureBlendSubScript tbs = new TextureBlendSubScript(this, tra.gameObject, sizestr, suffix);
                        tbss[suffix] = tbs;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Recursion also enters matched objects, so nested TexBlendObj children are found too.
            SearchTexBlendObj(tra);
        }
    }

    private void SearchParts(Transform mtra)
    {
        SearchParts_(mtra);
    }

    /// <summary>
    /// For each descendant with a renderer, finds the first PartsNames entry "suffix:objectName"
    /// whose name matches exactly, and adds the object to every sub-script whose key ends with that
    /// suffix.
    /// </summary>
    private void SearchParts_(Transform mtra)
    {
        foreach (Transform tra in mtra)
        {
            string name = tra.name;
            if (name != null)
            {
                GameObject m = tra.gameObject;
                if (m != null && m.renderer != null)
                {
                    foreach (string str in PartsNames)
                    {
                        string[] ss = str.Split(delim);
                        if (ss == null || ss.Length != 2)
                        {
                            continue;
                        }
                        string suffix = ss[0];
                        string srcparts = ss[1];
                        if (name == srcparts)
                        {
                            try
                            {
                                foreach (string key in tbss.Keys)
                                {
                                    if (key.EndsWith(suffix))
                                    {
                                        TextureBlendSubScript value = tbss[key];
                                        value.AddParts(m);
                                    }
                                }
                                // Only the first matching entry is used. If that attempt throws,
                                // the loop goes on to the next entry.
                                break;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }

            SearchParts_(tra);
        }
    }

    void LateUpdate()
    {

        if (abortEditmode)
        {
            return;
        }

        nFrame += 1;

        bool debugOn_ = debugOn && Application.isPlaying;

        // prevAnisoLevel is static too, so only the first instance whose LateUpdate sees a change
        // rebakes. Later instances already find the values equal.
        if (prevAnisoLevel != anisoLevel)
        {
            prevAnisoLevel = anisoLevel;
            genarate_all(null, false);
        }

        // The starting position is recorded for the debug rebake below, and the first bake happens
        // here unless GenarateAll has already produced one.
        if (firstUpdate)
        {
            firstUpdate = false;
            posi0 = transform.position;

            if (!generated)
            {
                genarate_all(null, false);
            }
        }

        // Debug play mode only. Once the object has moved more than 30 units from where it
        // started, the last texture set is baked again, one time only.
        if (!generated2 && debugOn_)
        {
            float left = Vector3.Distance(posi0, transform.position);
            if (left > 30)
            {
                genarate_all(TextureSetNameLast, false);
                generated2 = true;
            }
        }
    }

    /// <summary>
    /// Refuses with false until the first automatic bake has run. It then rescans the hierarchy,
    /// creating new sub-scripts, before baking.
    /// </summary>
    public bool GenarateAll(string TextureSetName_, bool body2bonnet)
    {
        if (abortEditmode || !generated)
        {
            return false;
        }

        init_all();

        bool result = genarate_all(TextureSetName_, body2bonnet);
        return result;
    }

    private bool genarate_all(string TextureSetName_, bool body2bonnet)
    {

        // When a body-to-bonnet copy is requested and fails, nothing is baked and false is
        // returned.
        if (body2bonnet && !Body2Bonnet())
        {
            return false;
        }

        if (TextureSetName_ != null)
        {
            TextureSetName = TextureSetName_;
        }
        // With no set name, debug mode falls back to the first prefix. Otherwise the empty string
        // is used, which every key starts with, so all sub-scripts bake.
        if (TextureSetName == null)
        {
            TextureSetName = debugOn ? TextureSetNameFirst : string.Empty;
        }

        foreach (string key in tbss.Keys)
        {
            if (key.StartsWith(TextureSetName))
            {
                TextureBlendSubScript value = tbss[key];
                value.generate(stickerOn);
            }
        }

        generated = true;

        return true;
    }

    /// <summary>
    /// Copies the shader and six colour settings from the body plane's material onto the target
    /// planes' materials. Returns true only when at least one target exists and every copy
    /// completes without an exception.
    /// </summary>
    public bool Body2Bonnet()
    {
        GameObject gameObjBody = null;
        List<GameObject> gameObjBonnets = new List<GameObject>();
        bool convert_done = false;

        // Outside racing mode, the last key containing "_Body" after its first character is the
        // source and every other plane is a target. In racing mode the first body key is used and
        // no other planes are added here.
        foreach (string key in tbss.Keys)
        {
            if (key.IndexOf("_Body") > 0)
            {
                gameObjBody = tbss[key].plane;
                if (isRacing) break;
            }
            else
            {
                if (!isRacing)
                {
                    GameObject gameobj = tbss[key].plane;
                    gameObjBonnets.Add(gameobj);
                }
            }
        }
        // foreach

        if (gameObjBody == null)
        {
            return false;
        }

        if (isRacing)
        {
            Regex regBC = new Regex(@"(?<colstr>Color\d\d)");
            Match mResult = regBC.Match(gameObjBody.name);
            string colstr = mResult.Groups["colstr"].Value;
            foreach (GameObject racingAero in racingAeros)
            {
                // The body's "ColorNN" text selects the racing aero objects of the same colour. If
                // the body name lacks it, colstr is empty, IndexOf returns 0 and no object is
                // added.
                if (racingAero.name.IndexOf(colstr) > 0 && racingAero.name != gameObjBody.name)
                {
                    gameObjBonnets.Add(racingAero);
                }
            }
        }

        // Result
        if (gameObjBonnets.Count > 0)
        {
            try
            {
                foreach (GameObject target in gameObjBonnets)
                {
                    Material matsrc = gameObjBody.renderer.sharedMaterial;
                    Material mattarget = target.renderer.sharedMaterial;

                    // The shader is looked up again by name rather than taken from the source
                    // material, and then assigned to the target material.
                    Shader sshader = Shader.Find(matsrc.shader.name);
                    mattarget.shader = sshader;

                    UtilValsarel.copyColor(matsrc, mattarget, "_Color");
                    UtilValsarel.copyFloat(matsrc, mattarget, "_Brightness");
                    UtilValsarel.copyColor(matsrc, mattarget, "_BasetexRGBAdd");
                    UtilValsarel.copyFloat(matsrc, mattarget, "_BasetexRGBShuffle");
                    UtilValsarel.copyColor(matsrc, mattarget, "_StickerRGBAdd");
                    UtilValsarel.copyFloat(matsrc, mattarget, "_StickerRGBShuffle");

                }
                convert_done = true;
            }
            catch (Exception)
            {
            }
        }

        return convert_done;
    }

    /// <summary>
    /// Only records the flag and reports whether it changed. The sticker state takes effect at the
    /// next bake.
    /// </summary>
    public bool EnableSticker(bool stickerOn_)
    {
        bool changed = (stickerOn != stickerOn_);
        if (changed)
        {
            stickerOn = stickerOn_;
        }

        return changed;
    }

    void OnDestroy()
    {

        if (abortEditmode)
        {
            return;
        }

        delete_tbss();
    }

    /// <summary>
    /// Lets each sub-script clear and free the materials and textures it gave its parts. It is
    /// skipped when no scan ever ran.
    /// </summary>
    private void delete_tbss()
    {
        if (tbss == null)
        {
            return;
        }

        foreach (TextureBlendSubScript val in tbss.Values)
        {
            val.on_destroy();
        }
    }
}

/// <summary>
/// Owns one TexBlendObj plane and the part renderers that receive its baked texture.
/// </summary>
public class TextureBlendSubScript
{
    /// <summary>
    /// The bake camera's culling mask includes only this layer, so the plane must be on it while
    /// rendering.
    /// </summary>
    public const int CarTextureBakeLayer = 11;
    private const string MaterialSuffix = "(new)";

    private TextureBlendScript parent;
    public readonly GameObject plane;
    private readonly string planeName;
    private int size;
    private string suffix;
    private List<GameObject> parts = new List<GameObject>();
    public static bool useMipmap = false;
    /// <summary>
    /// The plane is moved 1000 units down and back during a bake, in its local axes, which match
    /// world axes because it has no parent and identity rotation at that point.
    /// </summary>
    private Vector3 transVec = new Vector3(0f, -1000f, -1000f);
    /// <summary>
    /// Shared across all sub-scripts and counted once per render-texture allocation, so baked
    /// texture names stay distinct, for example "Car:12Body_3".
    /// </summary>
    private static int nGen = 0;

    /// <summary>
    /// Hides the plane, so it only shows during a bake. The size comes from the leading digits of
    /// sizestr, so "512" and "512x" both give 512. A non-matching string such as "a-1" leaves size
    /// at 0.
    /// </summary>
    public TextureBlendSubScript(TextureBlendScript parent_, GameObject plane_, string sizestr, string suffix_)
    {
        parent = parent_;
        plane = plane_;
        plane.SetActive(false);
        planeName = plane.name.Trim();
        try
        {
            Regex r = new Regex(@"^(?<num>\d*)(?<word>\w*)$");
            Match m = r.Match(sizestr);

            string nums = m.Groups["num"].Value;
            size = int.Parse(nums);
        }
        catch (Exception)
        {
        }

        suffix = suffix_;
    }

    public void AddParts(GameObject part)
    {
        parts.Add(part);
    }

    /// <summary>
    /// Does nothing when no parts are attached. Otherwise the plane is detached and moved,
    /// rendered, its texture shared by all parts, and its parent, rotation and material put back.
    /// </summary>
    public void generate(bool stickerOn)
    {

        if (parts.Count == 0)
        {
            return;
        }

        // 1. change patent and localscale --------------

        Transform parentTra = plane.transform.parent;
        plane.transform.parent = null; // 親を切る

        plane.transform.localRotation = Quaternion.identity;
        roundLocalScale(plane.transform);

        Vector3 translocation = plane.transform.localPosition;

        plane.transform.Translate(transVec);

        // 2.1 アクティブに変更
        plane.SetActive(true);
        // The plane must be active and on the bake layer for the camera to see it.
        plane.layer = CarTextureBakeLayer;

        Material tempMaterial = null;
        Material originalMaterial = null;

        try
        {
            originalMaterial = plane.renderer.sharedMaterial;
            if (originalMaterial != null)
            {
                // Changes go to a copy, so the shared original material is untouched. The textures
                // it points to, however, get their filter and mipmap bias set directly.
                tempMaterial = new Material(originalMaterial);
                plane.renderer.sharedMaterial = tempMaterial;
                string[] colorarr = { "_Basetex", "_Sticker" };
                for (int i = 0; i < colorarr.Length; i++)
                {
                    string prop = colorarr[i];
                    if (tempMaterial.HasProperty(prop))
                    {
                        // With stickers off, the second slot (_Sticker) is cleared, so only the
                        // base texture is rendered.
                        if (!stickerOn && i == 1)
                        {
                            tempMaterial.SetTexture(prop, null);
                        }
                        else
                        {
                            Texture t = tempMaterial.GetTexture(prop);
                            if (t != null)
                            {
                                // Only the sticker texture uses point filtering, and both use a
                                // mipmap bias of 0.
                                if (i > 0)
                                {
                                    t.filterMode = FilterMode.Point;
                                }
                                t.mipMapBias = 0;
                            }
                        }
                    }
                    else
                    {
                        // The loop stops at the first missing property, so a material without
                        // _Basetex never has its sticker handled.
                        break;
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        // Saved before the render and put back if the render swapped the plane's material.
        Material tempMaterial2 = plane.renderer.sharedMaterial;
        Texture2D text = generateCore();

        if (tempMaterial2 != null && tempMaterial2 != plane.renderer.sharedMaterial)
        {
            plane.renderer.sharedMaterial = tempMaterial2;
        }

        foreach (GameObject iter in parts)
        {

            Material partsmatcopy;

            // In play mode Renderer.material gives each part its own material instance. In the
            // editor an explicit copy is made and assigned.
            if (Application.isPlaying)
            {
                partsmatcopy = iter.renderer.material;
            }
            else
            {
                partsmatcopy = new Material(iter.renderer.sharedMaterial);
                iter.renderer.sharedMaterial = partsmatcopy;
            }

            Texture t = partsmatcopy.GetTexture("_MainTex");
            // A texture named with the owner's prefix came from an earlier bake and is freed
            // before it is replaced.
            if (t != null && t.name.StartsWith(parent.name + ":"))
            {
                UnityEngine.Object.Destroy(t);
            }

            // Every part in this group receives the same baked texture object.
            partsmatcopy.SetTexture("_MainTex", text);

            // The part's TexBlendPointer, added if none exists, is pointed at this plane.
            TexBlendPointer tex = SetupTexBlendPointer(iter);

            // Pointerの指す参照を切り替える。
            if (tex != null)
            {
                tex.texBlendObject = plane;
            }
        }

        // 2.3 非アクティブに変更
        plane.SetActive(false);
        plane.transform.localPosition = translocation;
        plane.transform.parent = parentTra;
        plane.transform.localRotation = Quaternion.identity;
        roundLocalScale(plane.transform);

        // The temporary material copy exists only if the original was non-null. The original is
        // restored before the copy is destroyed.
        if (tempMaterial != null)
        {
            plane.renderer.sharedMaterial = originalMaterial;
            UnityEngine.Object.Destroy(tempMaterial);
        }
    }

    /// <summary>
    /// Rounds each axis to the nearest whole number, for example 0.9999 to 1 and 2.4 to 2. A value
    /// below 0.5 becomes 0.
    /// </summary>
    private void roundLocalScale(Transform tra)
    {
        tra.localScale = new Vector3(Mathf.Round(tra.localScale.x), Mathf.Round(tra.localScale.y), Mathf.Round(tra.localScale.z));
    }

    private TexBlendPointer SetupTexBlendPointer(GameObject part)
    {
        TexBlendPointer tex = part.GetComponentInChildren<TexBlendPointer>();
        if (tex == null)
        {
            tex = part.AddComponent<TexBlendPointer>();
        }

        return tex;
    }

    /// <summary>
    /// Renders the plane into a temporary size-by-size render texture and copies the pixels into a
    /// new RGB24 Texture2D that the caller owns.
    /// </summary>
    private Texture2D generateCore()
    {

        RenderTexture rt = RenderTexture.GetTemporary(size, size, 0);
        if (rt != null)
        {
            nGen += 1;
        }

        // A child named TexBlendCamera is reused as it is. Otherwise a temporary camera is built
        // under the plane and destroyed after the render.
        Transform camTra = plane.transform.Find("TexBlendCamera");
        GameObject camobj = (camTra == null) ? null : camTra.gameObject;

        bool newObject = (camobj == null);
        if (newObject)
        {
            camobj = new GameObject("camobj");
            camobj.transform.parent = plane.transform;
            camobj.transform.localPosition = Vector3.zero;
            camobj.transform.localRotation = Quaternion.identity;
            camobj.transform.localScale = Vector3.one;

            camobj.AddComponent<Camera>();
            Camera cam = camobj.GetComponent<Camera>();
            // Only depth is cleared. The orthographic size of 1 captures a 2-by-2 unit square
            // around the plane, and the clip range of ±0.1 keeps only a thin slab at the plane's
            // depth.
            cam.clearFlags = CameraClearFlags.Depth;
            cam.orthographic = true;
            cam.orthographicSize = 1f;
            cam.nearClipPlane = -0.1f;
            cam.farClipPlane = 0.1f;
            float ranRect = UnityEngine.Random.Range(0f, 0.0001f);
            cam.rect = new Rect(0f + ranRect, 0f + ranRect, 1f, 1f);

            cam.depth = 0f;
            cam.renderingPath = RenderingPath.VertexLit;
            cam.hdr = false;
        }
        // The culling mask set below limits the render to the bake layer, so other scene objects
        // do not appear in the texture.
        camobj.layer = CarTextureBakeLayer;
        Camera cameraobj = camobj.camera;

        // 特定Layerのみにすることで、テクスチャ生成の負荷軽減
        cameraobj.cullingMask = 1 << TextureBlendSubScript.CarTextureBakeLayer;
        cameraobj.targetTexture = rt;


        cameraobj.Render();
        cameraobj.targetTexture = null;

        if (newObject)
        {
            UnityEngine.Object.DestroyImmediate(camobj);
        }

        RenderTexture.active = rt;

        int w = rt.width;
        int h = rt.height;
        // Mipmaps are built only when useMipmap is on and the scene is not a garage or capture
        // scene. The filter mode below follows the same choice.
        bool doMipMap = useMipmap && !parent.isGarageOrCapture;

        // rt.と同じサイズで作る（数値の直割当を回避）
        Texture2D t = new Texture2D(w, h, TextureFormat.RGB24, doMipMap);
        t.ReadPixels(new Rect(0, 0, w, h), 0, 0);
        t.Apply();

        RenderTexture.active = null;

        RenderTexture.ReleaseTemporary(rt);

        t.filterMode = doMipMap ? FilterMode.Trilinear : FilterMode.Bilinear;

        if (parent.isGarageOrCapture)
        {
            t.anisoLevel = TextureBlendScript.anisoLevel;
        }
        // The "owner:" prefix is what generate and on_destroy test before destroying a texture.
        t.name = parent.name + ":" + suffix + "_" + nGen;
        return t;
    }

    /// <summary>
    /// Play mode only. Removes the baked texture from each live part's material, destroys that
    /// material, and clears the part's pointer, adding a pointer first if the part has none.
    /// </summary>
    public void on_destroy()
    {
        if (Application.isPlaying)
        {
            List<Texture> texturelist = new List<Texture>();
            foreach (GameObject iter in parts)
            {
                Material partsmatcopy = null;
                if (iter != null && iter.renderer != null)
                {
                    if ((partsmatcopy = iter.renderer.material) != null)
                    {
                        try
                        {
                            Texture t = partsmatcopy.GetTexture("_MainTex");
                            partsmatcopy.SetTexture("_MainTex", null);
                            // All parts share one baked texture, so the list keeps each texture
                            // once and it is destroyed only one time.
                            if (t != null && t is Texture2D &&
                                !texturelist.Contains(t) && t.name.StartsWith(parent.name + ":"))
                            {
                                texturelist.Add(t);
                            }

                            // Destroy.Material
                            UnityEngine.Object.DestroyImmediate(partsmatcopy);
                        }
                        catch (Exception)
                        {
                        }

                        TexBlendPointer tex = SetupTexBlendPointer(iter);
                        if (tex != null)
                        {
                            tex.texBlendObject = null;
                        }
                    }
                }
            }
            // Textures are destroyed only after every material has let go of them.
            foreach (Texture iter in texturelist)
            {
                UnityEngine.Object.Destroy(iter);
            }
        }
    }
}
