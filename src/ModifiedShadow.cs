/*
 * Passes a graphic's triangle vertices, in a pooled list, to ModifyVertices for subclasses to
 * edit, then rebuilds the mesh from the edited list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ModifiedShadow : Shadow
{
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!this.IsActive())
            return;

        var output = ListPool<UIVertex>.Get();
        vh.GetUIVertexStream(output);
        ModifyVertices(output);
        vh.Clear();
        vh.AddUIVertexTriangleStream(output);
        ListPool<UIVertex>.Release(output);
    }

    public virtual void ModifyVertices(List<UIVertex> verts)
    {

    }
}
