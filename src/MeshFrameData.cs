using System;
using UnityEngine;

/// <summary>
/// One baked frame of a vertex animation: the mesh's vertex positions.
/// </summary>
[Serializable]
public class MeshFrameData
{
    public Vector3[] verts = new Vector3[0];

    public MeshFrameData()
    {
    }

    public void SetVerts(Vector3[] v)
    {
        verts = v ?? new Vector3[0];
    }
}
