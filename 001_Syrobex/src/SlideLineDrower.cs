/*
 * Builds a triangle mesh for a line made of four-point segments and passes it to SetMesh.
 * SetLinePoint writes eight vertices per segment at the given widths, with UV x inset by uvWidth.
 * It then writes eight more at widths scaled by 1 + edgeWidthRate, with UV x of 0 and 1.
 * AddLineIndic joins them into an inner strip and two borders. UpdateSlideLine rebuilds every
 * buffer on each call but reallocates only when the vertex count changes.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SlideLineDrower : MeshDrower
{
    /// <summary>
    /// Eight inner plus eight outer vertices; it is also the offset added to each segment's
    /// indices.
    /// </summary>
    private const int oneLineVertexCnt = 16;
    Vector3[] _setVertices;
    Vector2[] _setUvs;
    int[] _setIndices;
    int nowVecIndex;
    int nowIndicIndex;
    /// <summary>
    /// Holds the vertex count of the last build, not the item count.
    /// </summary>
    int preItemCounts;
    public float edgeWidthRate = 0.1f;
    public float uvWidth = 0.1f;
    /// <summary>
    /// A half width of 0.2 gives a vertical offset of 0.02 at the middle points.
    /// </summary>
    private float heightRate = 0.1f;

    /// <summary>
    /// Local vertex slots: 0/1 are left/right at set1, 3/2 are left/right at set2, 4/5 are
    /// left/right at set3, and 7/6 are left/right at set4. Two triangles fill each span.
    /// </summary>
    int[] innerIndicBase1 = new int[] {
        0,1,3
    };
    int[] innerIndicBase2 = new int[] {
        1,2,3
    };
    int[] innerIndicBase3 = new int[] {
        3,2,4
    };
    int[] innerIndicBase4 = new int[] {
        2,4,5
    };
    int[] innerIndicBase5 = new int[] {
        4,5,7
    };
    int[] innerIndicBase6 = new int[] {
        5,6,7
    };
    /// <summary>
    /// Joins outer left vertices 8, 11, 12 and 15 to inner left vertices 0, 3, 4 and 7.
    /// </summary>
    int[] outerIndicBaseL1 = new int[] {
        8,0,11
    };
    int[] outerIndicBaseL2 = new int[] {
        0,3,11
    };
    int[] outerIndicBaseL3 = new int[] {
        11,3,12
    };
    int[] outerIndicBaseL4 = new int[] {
        3,4,12
    };
    int[] outerIndicBaseL5 = new int[] {
        12,4,15
    };
    int[] outerIndicBaseL6 = new int[] {
        4,7,15
    };
    /// <summary>
    /// Joins inner right vertices 1, 2, 5 and 6 to outer right vertices 9, 10, 13 and 14.
    /// </summary>
    int[] outerIndicBaseR1 = new int[] {
        1,9,2
    };
    int[] outerIndicBaseR2 = new int[] {
        2,9,10
    };
    int[] outerIndicBaseR3 = new int[] {
        2,10,5
    };
    int[] outerIndicBaseR4 = new int[] {
        10,5,13
    };
    int[] outerIndicBaseR5 = new int[] {
        5,13,6
    };
    int[] outerIndicBaseR6 = new int[] {
        13,6,14
    };
    protected override void Update()
    {
        // The Quads value set by ResetLines lasts only until this runs.
        topology = MeshTopology.Triangles;
        base.Update();
    }

    protected override void Awake()
    {
        ResetLines();
        base.Awake();
    }

    public void ResetLines()
    {
        _setVertices = new Vector3[0];
        _setUvs = new Vector2[0];
        _setIndices = new int[0];
        // No real vertex count can match this, so the next build reallocates.
        preItemCounts = int.MinValue;
        topology = MeshTopology.Quads;
        SetMesh(_setVertices, _setUvs, _setIndices);
    }

    public void UpdateSlideLine(List<SlideLineParam> lineParams, int itemCount)
    {
        int vertexCount = GetVerticesCount(lineParams, itemCount);
        if (preItemCounts != vertexCount)
        {
            _setVertices = new Vector3[vertexCount];
            _setUvs = new Vector2[vertexCount];
            // Reserves 72 index slots per segment; SetOneLine writes 54 of them (18 triangles),
            // and the rest keep the default 0.
            _setIndices = new int[itemCount * 4 * 9 * 2];
        }
        preItemCounts = vertexCount;
        nowVecIndex = 0;
        nowIndicIndex = 0;
        int now = 0;
        if (itemCount > 0)
        {
            // Vertices are made relative to this point. This also replaces any position set
            // through SlideLine.UpdateFirstPosition.
            transform.position = lineParams[0].set1.point;
        }
        for (int i = 0; i < itemCount; i++)
        {
            SetOneLine(lineParams[i], now);
            now++;
        }
        SetMesh(_setVertices, _setUvs, _setIndices);
    }

    int GetVerticesCount(List<SlideLineParam> lineParams, int itemCount)
    {
        return itemCount * oneLineVertexCnt;
    }

    void SetOneLine(SlideLineParam lineParam, int now)
    {
        int vertexCount = SetLinePoint(lineParam, 1, uvWidth, nowVecIndex);
        nowVecIndex += vertexCount;
        // Adding now * 16 matches nowVecIndex, because each segment advances that index by exactly
        // 16.
        nowIndicIndex += AddLineIndic(innerIndicBase1, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(innerIndicBase2, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(innerIndicBase3, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(innerIndicBase4, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(innerIndicBase5, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(innerIndicBase6, nowIndicIndex, now * oneLineVertexCnt);
        // With edgeWidthRate 0.1 the outer ring is 10% wider, and it uses UV x 0 on the left and 1
        // on the right.
        vertexCount = SetLinePoint(lineParam, 1 + edgeWidthRate, 0, nowVecIndex);
        nowVecIndex += vertexCount;
        nowIndicIndex += AddLineIndic(outerIndicBaseL1, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseL2, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseL3, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseL4, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseL5, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseL6, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseR1, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseR2, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseR3, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseR4, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseR5, nowIndicIndex, now * oneLineVertexCnt);
        nowIndicIndex += AddLineIndic(outerIndicBaseR6, nowIndicIndex, now * oneLineVertexCnt);
    }

    Vector2 vecUvRate1 = Vector2.zero;
    Vector2 vecUvRate2 = Vector2.zero;
    Vector3 vecVertices = Vector3.one;
    Vector3 minusVec = Vector3.zero;
    int SetLinePoint(SlideLineParam lineParam, float widthRate, float uvRate, int now)
    {
        minusVec.Set(transform.position.x, transform.position.y, transform.position.z);
        vecUvRate1.x = uvRate;
        vecUvRate2.x = 1 - uvRate;
        int add = 0;
        // At set1 the pair is flat: x is offset by minus and plus the half width, there is no y or
        // z offset, and UV y is 0.
        float halfWidth = lineParam.set1.halfWidth * widthRate;
        float heightWidth = halfWidth * heightRate;
        _setVertices[now + add].x = lineParam.set1.point.x - minusVec.x - halfWidth;
        _setVertices[now + add].y = lineParam.set1.point.y - minusVec.y;
        _setVertices[now + add].z = lineParam.set1.point.z - minusVec.z;
        vecUvRate1.y = 0;
        vecUvRate2.y = 0;
        _setUvs[now + add] = vecUvRate1;
        add++;
        _setVertices[now + add].x = lineParam.set1.point.x - minusVec.x + halfWidth;
        _setVertices[now + add].y = lineParam.set1.point.y - minusVec.y;
        _setVertices[now + add].z = lineParam.set1.point.z - minusVec.z;
        _setUvs[now + add] = vecUvRate2;
        // When set3 lies right of set2 in x, the +x vertex moves down by heightWidth and the -x
        // vertex moves up; otherwise the reverse. UV y is 0.33 at set2 and 0.66 at set3 in both
        // cases.
        if (lineParam.set3.point.x > lineParam.set2.point.x)
        {
            halfWidth = lineParam.set2.halfWidth * widthRate;
            heightWidth = halfWidth * heightRate;
            float depthWidth = 0;
            // The z offset is heightWidth times dz/dy from set1 to set2, so heightWidth 0.01 with
            // dz 2 and dy 1 gives 0.02. It stays 0 when dy is 0 or heightWidth is not positive.
            if (lineParam.set2.point.y != lineParam.set1.point.y && heightWidth > 0)
                depthWidth = heightWidth * (lineParam.set2.point.z - lineParam.set1.point.z) / (lineParam.set2.point.y - lineParam.set1.point.y);
            add++;
            vecUvRate1.y = 0.33f;
            vecUvRate2.y = 0.33f;
            vecVertices.x = halfWidth;
            vecVertices.y = -heightWidth;
            vecVertices.z = -depthWidth;
            _setVertices[now + add].x = lineParam.set2.point.x + halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set2.point.y - heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set2.point.z - depthWidth - minusVec.z;
            _setUvs[now + add] = vecUvRate2;
            add++;
            _setVertices[now + add].x = lineParam.set2.point.x - halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set2.point.y + heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set2.point.z + depthWidth - minusVec.z;
            _setUvs[now + add] = vecUvRate1;
            halfWidth = lineParam.set3.halfWidth * widthRate;
            heightWidth = halfWidth * heightRate;
            add++;
            float depthWidth2 = 0;
            if (lineParam.set4.point.y != lineParam.set3.point.y && heightWidth > 0)
                depthWidth2 = heightWidth * (lineParam.set4.point.z - lineParam.set3.point.z) / (lineParam.set4.point.y - lineParam.set3.point.y);
            vecUvRate1.y = 0.66f;
            vecUvRate2.y = 0.66f;
            vecVertices.x = halfWidth;
            vecVertices.y = -heightWidth;
            vecVertices.z = -depthWidth2;
            _setVertices[now + add].x = lineParam.set3.point.x - halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set3.point.y + heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set3.point.z + depthWidth2 - minusVec.z;
            _setUvs[now + add] = vecUvRate1;
            add++;
            _setVertices[now + add].x = lineParam.set3.point.x + halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set3.point.y - heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set3.point.z - depthWidth2 - minusVec.z;
            _setUvs[now + add] = vecUvRate2;
        }
        else
        {
            halfWidth = lineParam.set2.halfWidth * widthRate;
            heightWidth = halfWidth * heightRate;
            add++;
            float depthWidth = 0;
            if (lineParam.set2.point.y != lineParam.set1.point.y && heightWidth > 0)
                depthWidth = heightWidth * (lineParam.set2.point.z - lineParam.set1.point.z) / (lineParam.set2.point.y - lineParam.set1.point.y);
            vecUvRate1.y = 0.33f;
            vecUvRate2.y = 0.33f;
            vecVertices.x = halfWidth;
            vecVertices.y = heightWidth;
            vecVertices.z = depthWidth;
            _setVertices[now + add].x = lineParam.set2.point.x + halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set2.point.y + heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set2.point.z + depthWidth - minusVec.z;
            _setUvs[now + add] = vecUvRate2;
            add++;
            _setVertices[now + add].x = lineParam.set2.point.x - halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set2.point.y - heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set2.point.z - depthWidth - minusVec.z;
            _setUvs[now + add] = vecUvRate1;
            halfWidth = lineParam.set3.halfWidth * widthRate;
            heightWidth = halfWidth * heightRate;
            add++;
            float depthWidth2 = 0;
            if (lineParam.set4.point.y != lineParam.set3.point.y && heightWidth > 0)
                depthWidth2 = heightWidth * (lineParam.set4.point.z - lineParam.set3.point.z) / (lineParam.set4.point.y - lineParam.set3.point.y);
            vecUvRate1.y = 0.66f;
            vecUvRate2.y = 0.66f;
            vecVertices.x = halfWidth;
            vecVertices.y = heightWidth;
            vecVertices.z = depthWidth2;
            _setVertices[now + add].x = lineParam.set3.point.x - halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set3.point.y - heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set3.point.z - depthWidth2 - minusVec.z;
            _setUvs[now + add] = vecUvRate1;
            add++;
            _setVertices[now + add].x = lineParam.set3.point.x + halfWidth - minusVec.x;
            _setVertices[now + add].y = lineParam.set3.point.y + heightWidth - minusVec.y;
            _setVertices[now + add].z = lineParam.set3.point.z + depthWidth2 - minusVec.z;
            _setUvs[now + add] = vecUvRate2;
        }
        // At set4 the pair is flat like set1, but it is written right first (slot 6) and then left
        // (slot 7).
        halfWidth = lineParam.set4.halfWidth * widthRate;
        add++;
        vecUvRate1.y = 1;
        vecUvRate2.y = 1;
        _setVertices[now + add].x = lineParam.set4.point.x - minusVec.x + halfWidth;
        _setVertices[now + add].y = lineParam.set4.point.y - minusVec.y;
        _setVertices[now + add].z = lineParam.set4.point.z - minusVec.z;
        _setUvs[now + add] = vecUvRate2;
        add++;
        _setVertices[now + add].x = lineParam.set4.point.x - minusVec.x - halfWidth;
        _setVertices[now + add].y = lineParam.set4.point.y - minusVec.y;
        _setVertices[now + add].z = lineParam.set4.point.z - minusVec.z;
        _setUvs[now + add] = vecUvRate1;
        add++;
        return add;
    }
    /// <summary>
    /// Copies one triangle into _setIndices, adds addPos to each index and returns 3.
    /// </summary>
    int AddLineIndic(int[] indicBase, int now, int addPos = 0)
    {
        for (int i = 0; i < indicBase.Length; i++)
        {
            _setIndices[now + i] = addPos + indicBase[i];
        }
        return indicBase.Length;
    }
}
