/*
 * Builds a four-way diagonal outline by handing ModifiedShadow.ApplyShadow one vertex range per
 * corner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An outline of four shadow copies set off diagonally, boxing the text in.
/// </summary>
public class BoxOutline : ModifiedShadow
{
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // Room is reserved for the original vertices plus four copies: 4 vertices need 20.
        int neededCpacity = verts.Count * 5;
        if (verts.Capacity < neededCpacity)
            verts.Capacity = neededCpacity;

        int start = 0;
        int end = verts.Count;
        for (int x = -1; x <= 1; x += 2)
        {
            for (int y = -1; y <= 1; y += 2)
            {
                // end keeps the original count. For a 4-vertex quad the ranges are therefore 0–4,
                // 4–8, 8–12 and 12–16, with offsets (-x,-y), (-x,+y), (+x,-y) and (+x,+y).
                int nextStart = start + end;
                ApplyShadow(verts, effectColor, start, nextStart, effectDistance.x * x, effectDistance.y * y);
                start = nextStart;
            }
        }
    }
}
