/*
 * Holds a vertex count, position, UV and color arrays, and the MeshGenerator in one struct, and
 * declares callbacks that receive these buffers or an ISkeletonAnimation.
 */
using UnityEngine;

namespace Spine.Unity
{
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public Vector3[] vertexBuffer;
        public Vector2[] uvBuffer;
        public Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    /// <summary>
    /// The struct is copied on each call, so a callback can change array contents but not the
    /// caller's vertexCount.
    /// </summary>
    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
