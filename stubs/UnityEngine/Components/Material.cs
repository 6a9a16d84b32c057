// Stand-in for UnityEngine (Unity engine): Material, Texture, Texture2D, Sprite and Mesh as plain data holders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        // Blank placeholder (the host's inspector art).
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            foreach (KeyValuePair<string, float> entry in source.floats)
            {
                floats[entry.Key] = entry.Value;
            }
        }

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        // Blank placeholder sprite.
        public Sprite()
        {
        }

        /// <summary>
        /// Rect and pivot are ignored and the texture is not kept; a Unity sprite keeps all three.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.name = texture.name;
            return sprite;
        }
    }

    public class Mesh : Object
    {
        private readonly List<Vector3> vertices = new List<Vector3>();
        private readonly List<int> triangles = new List<int>();
        private readonly List<Vector2> uv = new List<Vector2>();

        public void SetVertices(List<Vector3> inVertices)
        {
            vertices.Clear();
            vertices.AddRange(inVertices);
        }

        /// <summary>
        /// submesh is ignored here; Unity sets the triangles of that submesh.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            triangles.Clear();
            triangles.AddRange(inTriangles);
        }

        /// <summary>
        /// channel is ignored here; Unity keeps each UV channel apart.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            uv.Clear();
            uv.AddRange(uvs);
        }

        // Nothing is drawn, so there are no normals or bounds to compute.
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }
}
