/*
 * Hands out the inspector-set renderer list of a preview vehicle as the stored list itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melrevex
{
    public class VehiclePreviewer : MonoBehaviour
    {
        [SerializeField]
        private List<MeshRenderer> mesh_renderer;

        public List<MeshRenderer> GetRenderers()
        {
            return mesh_renderer;
        }
    }
}
