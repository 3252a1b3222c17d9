/*
 * Turns a flat array of points and widths into segment parameters for a SlideLineDrower on a
 * GameObject of its own. InitSlideLine must run first because it creates that object. UpdateLine
 * takes the points four at a time and passes the segments with their count to the drawer. EndLine
 * empties the mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlideLine : MonoBehaviour
{
    public Material lineMaterial;
    private GameObject drawObject;
    private SlideLineDrower drawer;
    public List<SlideLineParam> slideParams;
    public int midPoint;

    public float widthRate = 0.01f;
    public float edgeWidthRate = 0.1f;
    public float uvWidh = 0.1f;

    SlideLineParam paramone = new SlideLineParam();

    public void InitSlideLine(string name)
    {
        if (drawObject == null)
        {
            drawObject = new GameObject("drawObject" + name);
            drawer = drawObject.AddComponent<SlideLineDrower>();
            if (lineMaterial != null)
                drawObject.GetComponent<MeshRenderer>().material = lineMaterial;
        }
        // These are copied on every init, so changed values also reach a drawer that already
        // exists.
        drawer.edgeWidthRate = edgeWidthRate;
        drawer.uvWidth = uvWidh;
        slideParams = new List<SlideLineParam>();
        slideParams.Add(new SlideLineParam());
        slideParams.Add(new SlideLineParam());
    }

    public void UpdateLine(Vector3[] _vectors, float[] widths)
    {
        if (_vectors == null) return;
        int itemCount = 0;
        // Steps by four, so eight points give two segments; widths must be at least as long as
        // _vectors.
        for (int i = 0; i < _vectors.Length; i += 4)
        {
            paramone.set1.point = _vectors[i];
            paramone.set2.point = _vectors[i + 1];
            paramone.set3.point = _vectors[i + 2];
            paramone.set4.point = _vectors[i + 3];

            // A width of 10 with widthRate 0.01 gives a half width of 0.1.
            paramone.set1.halfWidth = widths[i] * widthRate;
            paramone.set2.halfWidth = widths[i + 1] * widthRate;
            paramone.set3.halfWidth = widths[i + 2] * widthRate;
            paramone.set4.halfWidth = widths[i + 3] * widthRate;
            // Entries left from an earlier, longer call stay in the list, but the drawer reads
            // only the first itemCount.
            if (itemCount < slideParams.Count)
                slideParams[itemCount] = paramone;
            else
                slideParams.Add(paramone);
            itemCount++;
        }
        drawer.UpdateSlideLine(slideParams, itemCount);
    }

    public void UpdateFirstPosition(Vector3 position)
    {
        drawer.transform.position = position;
    }

    public void EndLine()
    {
        drawer.ResetLines();
    }
}
