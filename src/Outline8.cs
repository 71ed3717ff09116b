/*
 * Draws eight shadow copies of the mesh at every combination of -1, 0 and 1 times effectDistance
 * on each axis except the centre, forming an outline.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Outline8 : ModifiedShadow
{
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // Room for eight shadow blocks plus the original.
        int neededCpacity = verts.Count * 9;
        if (verts.Capacity < neededCpacity)
            verts.Capacity = neededCpacity;

        int start = 0;
        int end = verts.Count;
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if (x == 0 && y == 0)
                    continue;

                int nextStart = start + end;
                ApplyShadow(verts, effectColor, start, nextStart, effectDistance.x * x, effectDistance.y * y);
                start = nextStart;
            }
        }
    }
}
