using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskImage : Image 
{
    public override Material materialForRendering
    {
        get
        {
            Material result = base.materialForRendering;
            // NotEqual draws the image only where the stencil does not match, so it shows outside
            // the mask.
            result.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return result;
        }
    }
}
