// Stand-in for Unity's renderers and meshes (Unity engine): materials, sorting and UVs kept as state, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[1];
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private bool m_Enabled = true;
        // Copies this renderer made of shared materials; other materials get copied on first access, as in Unity.
        private readonly HashSet<Material> _own = new HashSet<Material>();

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); }
        }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        private Material Own(int i)
        {
            var m = m_Materials[i];
            if (m == null || _own.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            _own.Add(m);
            return m_Materials[i] = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Mesh : Object
    {
        private Vector2[] _uv = new Vector2[0];

        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        private bool _own;

        // Like Unity, the first access copies the shared mesh so changes stay with this filter.
        public Mesh mesh
        {
            get
            {
                if (!_own) m_Mesh = m_Mesh == null ? new Mesh() : new Mesh { name = m_Mesh.name + " Instance", uv = m_Mesh.uv };
                _own = true;
                return m_Mesh;
            }
        }
    }
}
