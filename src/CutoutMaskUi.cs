/*
 * An Image whose rendering material is a fresh copy of the base material with the stencil test set
 * to NotEqual, so it draws only outside the stencil-marked area.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUi : Image
{

    public override Material materialForRendering
    {
        get
        {
            Material material = new Material(base.materialForRendering);
            material.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return material;
        }
    }


    public override bool raycastTarget
    {
        get
        {
            return base.raycastTarget;
        }
        set
        {
            base.raycastTarget = value;
        }
    }
}
