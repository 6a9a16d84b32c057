// Stand-in for UnityEngine (Unity engine): renderers, mesh filter, lens flare, render settings and static batching; they keep state and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        // Copies this renderer made when .material/.materials was read (Unity instantiates on first access).
        private readonly List<Material> instances = new List<Material>();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get { return m_Materials.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = Own(i);
                }
                return result;
            }
            set { m_Materials = (Material[])value.Clone(); }
        }

        private Material Own(int index)
        {
            Material current = m_Materials[index];
            if (current == null || instances.Contains(current))
            {
                return current;
            }
            Material copy = new Material(current);
            instances.Add(copy);
            m_Materials[index] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        [field: SerializeField] public Mesh mesh { get; set; }
    }

    public class LensFlare : Behaviour
    {
        [field: SerializeField] public float brightness { get; set; } = 1f;
    }

    // Batching only speeds up drawing, so combining changes nothing here.
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot)
        {
        }

        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
