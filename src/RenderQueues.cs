/*
 * Render queue values just below the default transparent queue of 3000, and a helper that moves
 * the transparent materials under an object to one of them.
 */
using UnityEngine;

/// <summary>
/// Render queues.
/// </summary>
public sealed class RenderQueues {
    public const int RQ_DEFAULT = 3000;
    public const int RQ_ADDITA = 2500;
    public const int RQ_ALPHAITA = 2999;
    public const int RQ_GLASS = 2998;
    public const int RQ_SHADOW = 2997;
    public const int RQ_FLOOR = 2996;
    public const int RQ_REVERSEADDITA = 2995;
    public const int RQ_REVERSEALPHAITA = 2994;
    public const int RQ_REVERSEGLASS = 2993;
    
	private RenderQueues(){}
    
    /// <summary>
    /// objとその子のマテリアルのrenderQueueを一括変更.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="rq">Rq.</param>
    public static void setRenderQueue( GameObject obj, int rq ) {
        if( obj == null ) return;
        GameObject[] objs = UtilValsarel.GetFineParts( obj, true );
        foreach( GameObject w in objs ) {
            // The shared material is changed, so every renderer elsewhere that uses the same
            // material changes with it.
            Material mat = w.renderer.sharedMaterial;
            if( isTransparent(mat) == true ) {
                mat.renderQueue = rq;
            }
        }
    }
    
    public static bool isTransparent( Material mat ) {
        // Transparent here means within 100 of 3000, i.e. 2901 to 3099; a material set to
        // RQ_ADDITA (2500) falls outside and is skipped by later calls.
        return Mathf.Abs( RQ_DEFAULT - mat.renderQueue ) < 100;
    }
}
