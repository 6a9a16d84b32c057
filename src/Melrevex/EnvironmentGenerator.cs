/*
 * Scatters randomly scaled and rotated copies of EnvironmentalObject around the track.
 * AddTrackSections collects each section's box collider. SetEnvironmentBuildVariables sets the
 * skybox, spawns the terrain prefab under TerrainHolder and stores the build flag.
 * StartEnvironmentGeneration builds only when that flag is set, over the areas added so far.
 * Generation walks a jittered grid over each collider's XZ footprint and places an object wherever
 * a downward ray hits a collider tagged OutOfBounds; BuildDetailMap walks the same grid to mark
 * cells in a 1024 × 1024 detail layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Melrevex
{
    public class EnvironmentGenerator : MonoBehaviour
    {
        #region TERRAIN_BUILDER_VARIABLES
        public GameObject TerrainHolder;
        public Texture2D grassTexture;
        private TerrainData terrainData;
        #endregion

        [Header("MASS ASSET GENERATION VARIABLES")]
        [Tooltip("Assets and variables required for proper procedural environment generation")]
        public List<BoxCollider> RenderArea = new List<BoxCollider>();
        /// <summary>
        /// Reused for each area: x and y hold the collider transform's X and Z position, and width
        /// and height hold its bounds size on X and Z.
        /// </summary>
        public Rect Boundaries;
        public GameObject EnvironmentalObject;
        public Vector2 Gap;
        public Vector2 Variance;
        public float MinScale;
        public float MaxScale;
        private Ray GeneratorRay;
        private RaycastHit GeneratorRayHit;
        private Quaternion RandomRotation;
        private GameObject GeneratedObject;
        private Vector3 Generator;
        private float RandomScaleMultiplier;
        private bool doBuildTrees;        

        public void AddTrackSections(BoxCollider trackSection) { RenderArea.Add(trackSection); }

        public void SetEnvironmentBuildVariables(Material skybox, GameObject terrainPrefab, bool buildtrees)
        {
            RenderSettings.skybox = skybox;

            GameObject currentTerrain = Instantiate(terrainPrefab, Vector3.zero, Quaternion.identity);
            currentTerrain.transform.SetParent(TerrainHolder.transform);
            currentTerrain.transform.localPosition = Vector3.zero;

            doBuildTrees = buildtrees;
        }
        
        public void StartEnvironmentGeneration()
        {
            // GeneratorRay is a default struct with a zero direction until this line, so this must
            // run before any cast.
            GeneratorRay.direction = Vector3.down;

            if (doBuildTrees) StartCoroutine(GenerateEnvironment());
        }

        IEnumerator BuildDetailMap()
        {
            DetailPrototype dp = new DetailPrototype();
            dp.prototypeTexture = grassTexture;
            dp.maxHeight = 2;
            dp.maxWidth = 2;
            dp.healthyColor = Color.white;
            dp.dryColor = Color.white;
            dp.renderMode = DetailRenderMode.GrassBillboard;
            DetailPrototype[] dpL = new DetailPrototype[1];
            dpL[0] = dp;
            terrainData.detailPrototypes = dpL;
            int[,] details = new int[1024, 1024]; // detail map in terrain texture space

            foreach (BoxCollider area in RenderArea)
            {
                Boundaries.x = area.transform.position.x;
                Boundaries.y = area.transform.position.z;
                Boundaries.width = area.bounds.size.x;
                Boundaries.height = area.bounds.size.z;

                // The walk starts at the area's minimum X/Z corner, measured around the transform
                // position rather than the bounds center.
                Generator = new Vector3(Boundaries.x - Boundaries.width / 2, 0f, Boundaries.y - Boundaries.height / 2);

                // Gap components must be positive or the walk never advances. For center X 0,
                // width 10 and Gap.x 4, samples fall at -5, -1 and 3.
                while (Generator.z < Boundaries.y + Boundaries.height / 2)
                {
                    while (Generator.x < Boundaries.x + Boundaries.width / 2)
                    {

                        // The origin sits 20 m above height 0 and is jittered by up to half of
                        // Variance on each axis, so only surfaces below that height can be hit.
                        GeneratorRay.origin = Generator + (Vector3.up * 20.0f) + (Vector3.forward * Random.Range(-Variance.y / 2, Variance.y / 2)) + (Vector3.right * Random.Range(-Variance.x / 2, Variance.x / 2));
                        // A miss leaves the hit without a collider, which the null check below
                        // skips.
                        Physics.Raycast(GeneratorRay, out GeneratorRayHit, 1000.0f);

                        if (GeneratorRayHit.collider != null && GeneratorRayHit.collider.tag == "OutOfBounds")
                        {
                            // The row comes from Z and the column from X: a hit at X 0, Z 0 marks
                            // cell (20, 512).
                            details[(int)((1024 * (GeneratorRayHit.point.z + 100) / 5000)), (int)((1024 * (GeneratorRayHit.point.x + 2500) / 5000))] = 1;
                            print("(" + (int)((1024 * (GeneratorRayHit.point.z + 100) / 5000)) + ", " + (int)((1024 * (GeneratorRayHit.point.x + 2500) / 5000)) + ")");
                        }

                        Generator.x += Gap.x;

                        // One sample per frame: a 100 × 100 area with Gap 10 takes about 100
                        // frames.
                        yield return null;
                    }
                    // X resets to the left edge for the next row; the jitter is drawn fresh for
                    // each sample, not stored.
                    Generator.x = Boundaries.x - (Boundaries.width / 2);
                    Generator.z += Gap.y;
                }

                yield return null;
            }

            print("drawing detail");
            // The detail layer is written once, after all areas have been walked.
            terrainData.SetDetailLayer(0, 0, 0, details);
        }

        IEnumerator GenerateEnvironment()
        {
            foreach (BoxCollider area in RenderArea)
            {
                Boundaries.x = area.transform.position.x;
                Boundaries.y = area.transform.position.z;
                Boundaries.width = area.bounds.size.x;
                Boundaries.height = area.bounds.size.z;

                Generator = new Vector3(Boundaries.x - Boundaries.width / 2, 0f, Boundaries.y - Boundaries.height / 2);

                while (Generator.z < Boundaries.y + Boundaries.height / 2)
                {
                    while (Generator.x < Boundaries.x + Boundaries.width / 2)
                    {
                        GeneratorRay.origin = Generator + (Vector3.up * 20.0f) + (Vector3.forward * Random.Range(-Variance.y / 2, Variance.y / 2)) + (Vector3.right * Random.Range(-Variance.x / 2, Variance.x / 2));
                        Physics.Raycast(GeneratorRay, out GeneratorRayHit, 1000.0f);

                        if (GeneratorRayHit.collider != null && GeneratorRayHit.collider.tag == "OutOfBounds")
                        {
                            RandomScaleMultiplier = Random.Range(MinScale, MaxScale);
                            RandomRotation = Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up);

                            // Placed at height 0 rather than the hit height, keeping only the
                            // hit's X and Z.
                            GeneratedObject = Instantiate(EnvironmentalObject, new Vector3(GeneratorRayHit.point.x, 0.0f, GeneratorRayHit.point.z), RandomRotation) as GameObject;
                            GeneratedObject.transform.SetParent(transform);
                            // Multiplies the prefab's own scale, so a MinScale to MaxScale range
                            // of 0.8 to 1.2 varies it by up to 20% each way.
                            GeneratedObject.transform.localScale *= RandomScaleMultiplier;
                        }

                        Generator.x += Gap.x;

                        // Same one-sample-per-frame pacing as BuildDetailMap.
                        yield return null;
                    }

                    Generator.x = Boundaries.x - (Boundaries.width / 2);
                    Generator.z += Gap.y;
                }

                yield return null;
            }
        }
    }
}
