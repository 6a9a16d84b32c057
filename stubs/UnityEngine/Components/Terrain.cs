// Stand-in for UnityEngine (Unity engine): TerrainData and its grass detail settings, kept as plain data.
namespace UnityEngine
{
    public enum DetailRenderMode
    {
        GrassBillboard
    }

    public class DetailPrototype
    {
        public Texture2D prototypeTexture { get; set; }

        public float maxHeight { get; set; }

        public float maxWidth { get; set; }

        public Color healthyColor { get; set; }

        public Color dryColor { get; set; }

        public DetailRenderMode renderMode { get; set; }
    }

    public class TerrainData : Object
    {
        private int[,] detailLayer;

        public DetailPrototype[] detailPrototypes { get; set; }

        /// <summary>
        /// Unlike Unity, this ignores the offset and layer, and the array replaces the stored one.
        /// </summary>
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
        {
            detailLayer = details;
        }
    }
}
