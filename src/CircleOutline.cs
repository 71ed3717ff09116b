/*
 * Draws an outline made of rings of shadow copies around a UI graphic's mesh. The property setters
 * clamp their inputs and mark the vertices dirty so the mesh is rebuilt. ModifyVertices, called
 * from the base mesh pass, places samples evenly round each ring, with later rings farther out and
 * denser.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CircleOutline : ModifiedShadow
{
    [SerializeField]
    private int m_circleCount = 2;
    [SerializeField]
    private int m_firstSample = 4;
    [SerializeField]
    private int m_sampleIncrement = 2;

    public int circleCount
    {
        get { return m_circleCount; }
        set
        {
            // Keeps at least one ring. The other setters keep firstSample at 2 or more and
            // sampleIncrement at 1 or more.
            m_circleCount = Mathf.Max(value, 1);
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public int firstSample
    {
        get { return m_firstSample; }
        set
        {
            m_firstSample = Mathf.Max(value, 2);
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public int sampleIncrement
    {
        get { return m_sampleIncrement; }
        set
        {
            m_sampleIncrement = Mathf.Max(value, 1);
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!IsActive())
            return;

        // Total samples over all rings is an arithmetic series: with 2 rings, firstSample 4 and
        // increment 2 it is (8 + 2) * 2 / 2 = 10, matching 4 + 6. Capacity leaves room for that
        // many copies plus the original.
        int sampleCount = (firstSample * 2 + sampleIncrement * (circleCount - 1)) * circleCount / 2;
        int neededCpacity = verts.Count * (sampleCount + 1);
        if (verts.Capacity < neededCpacity)
            verts.Capacity = neededCpacity;

        int start = 0;
        int end = verts.Count;
        int count = firstSample;
        // Ring k sits at k / circleCount of effectDistance, so the outermost ring reaches
        // effectDistance exactly.
        var effectDistanceX = effectDistance.x / circleCount;
        var effectDistanceY = effectDistance.y / circleCount;
        for (int k = 1; k <= circleCount; k++)
        {
            var x = effectDistanceX * k;
            var y = effectDistanceY * k;

            float diag = 2 * Mathf.PI / count;
            // Odd rings start half a step round, so their samples fall between those of even
            // rings. With 4 samples the step is PI/2 and the offset is PI/4.
            float start_diag = (k % 2) * diag * 0.5f;
            for (int i = 0; i < count; i++)
            {
                // Each sample handles one block the size of the input mesh, so start advances by
                // the original vertex count.
                int nextStart = start + end;
                ApplyShadow(verts, effectColor, start, nextStart, x * Mathf.Cos(start_diag), y * Mathf.Sin(start_diag));
                start = nextStart;
                start_diag += diag;
            }
            count += sampleIncrement;
        }
    }
}
