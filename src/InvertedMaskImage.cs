using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image 
{
    public override Material materialForRendering
    {
        get
        {
            // A copy, so the shared material of other images keeps its stencil.
            Material result = new Material(base.materialForRendering);
            // NotEqual draws the image only where the stencil does not match, so it shows outside
            // the mask.
            result.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return result;
        }
    }
}
