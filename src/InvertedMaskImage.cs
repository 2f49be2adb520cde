/*
 * Image whose rendering material draws only where the stencil differs from the reference,
 * inverting a mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image
{
    public override Material materialForRendering
    {
        get
        {
            Material mat = base.materialForRendering;
            mat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return mat;
        }
    }
}
