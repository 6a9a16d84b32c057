/*
 * Holds one vehicle's scene references and tuning values and hands them to other code through
 * getters. Activate, for the player's saved color, or SetupAICar, for a given color, switches the
 * vehicle object on and picks a paint material. That material goes onto every renderer and is
 * cached in two material arrays by SetupVehicleMaterials. SetBrakes then swaps the renderers
 * between those arrays, so it shows the paint only after one of the setup calls has filled them.
 * Stat multipliers are stored as obscured floats and mapped onto linear ranges when read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex
{
    [System.Serializable]
    public class VehicleElement : MonoBehaviour
    {
        [SerializeField]
        private VehicleType CarType;
        [SerializeField]
        private GameObject Object;
        [SerializeField]
        private List<WheelCollider> DriveWheels;
        [SerializeField]
        private List<WheelCollider> SteerWheels;
        [SerializeField]
        private List<VehicleColorElement> VehicleColorList;
        [SerializeField]
        private VehicleColorElement nonTelderiaColor;
        [SerializeField]
        private List<MeshRenderer> currentRenderer;
        [SerializeField]
        private List<ParticleSystem> BoostEffect;
        [SerializeField]
        private List<Transform> SteerWheelTransformList;
        [SerializeField]
        private List<Animator> WheelAnimatorList;
        [SerializeField]
        private List<SmokeSpawner> SmokeSpawners;
        [SerializeField]
        private ObscuredFloat SpeedMultiplier;
        [SerializeField]
        private ObscuredFloat AccelerationMultiplier;
        [SerializeField]
        private ObscuredFloat HandlingMultiplier;
        [SerializeField]
        private Material BrakingMaterial;
        /// <summary>
        /// Holds the paint alone; the brake set below holds the paint plus BrakingMaterial.
        /// SetupVehicleMaterials fills both and SetBrakes assigns them whole.
        /// </summary>
        private Material[] DriveMaterialSet = new Material[1];
        private Material[] BrakeMaterialSet = new Material[2];

        public GameObject GetObject { get { return Object; } }

        public VehicleType GetVehicleType()
        {
            return CarType;
        }

        public Rigidbody GetRigidbody()
        {
            // Looks the Rigidbody up on Object on every call rather than caching it.
            return Object.GetComponent<Rigidbody>();
        }

        public ObscuredFloat GetSpeedMultiplier()
        {
            // Maps the stored rating linearly in steps of 0.125: a rating of 3 gives 0.625 + 0.375
            // = 1.0, and a rating of 0 gives 0.625.
            return 0.625f + (float)SpeedMultiplier * 0.125f;
        }

        public ObscuredFloat GetAccelerationMultiplier()
        {
            return 0.625f + (float)AccelerationMultiplier * 0.125f;
        }

        public ObscuredFloat GetHandlingMultiplier()
        {
            // Uses narrower steps of 0.025: a rating of 3 gives 1.0, and a rating of 7 gives 1.1.
            return 0.925f + (float)HandlingMultiplier * 0.025f;
        }

        public void SetupAICar(VehicleColor set_vehicle_color)
        {
            Object.SetActive(true);

            foreach (VehicleColorElement vehicle_color in VehicleColorList)
            {
                // Only the first entry with a matching color is applied; if none matches, the
                // renderers and material arrays stay as they were.
                if (vehicle_color.SetColor.Equals(set_vehicle_color))
                {
                    foreach (MeshRenderer render in currentRenderer)
                    {
                        render.material = vehicle_color.SetMaterial;
                    }

                    SetupVehicleMaterials(vehicle_color.SetMaterial);

                    break;
                }
            }
        }

        public void SetupVehicleMaterials(Material base_material)
        {
            // Until this runs, the array slots are null, so SetBrakes would assign null materials.
            DriveMaterialSet[0] = base_material;
            BrakeMaterialSet[0] = base_material;
            BrakeMaterialSet[1] = BrakingMaterial;
        }

        public List<ParticleSystem> GetBoostEffects()
        {
            return BoostEffect;
        }

        public List<WheelCollider> CurrentDriveWheels()
        {
            return DriveWheels;
        }

        public List<WheelCollider> CurrentSteerWheels()
        {
            return SteerWheels;
        }

        public List<Animator> CurrentWheelAnimators()
        {
            return WheelAnimatorList;
        }

        public List<Transform> CurrentSteerWheelTransforms()
        {
            return SteerWheelTransformList;
        }

        public List<SmokeSpawner> CurrentSmokeSpawners()
        {
            return SmokeSpawners;
        }

        public void Activate()
        {
            Object.SetActive(true);

            VehicleColor preference_color = VehicleColor.CHOICE_ONE;
            // Load color selection
            string color_selection = ObscuredPrefs.GetString("COLORSELECTION", VehicleColor.CHOICE_ONE.ToString());

            foreach (VehicleColor vehicle_color in Enum.GetValues(typeof(VehicleColor)))
            {
                // The name match ignores case; a saved string that matches no value leaves the
                // preference at CHOICE_ONE.
                if (vehicle_color.ToString().ToLowerInvariant().Equals(color_selection.ToLowerInvariant()))
                {
                    preference_color = vehicle_color;
                    break;
                }
            }

            foreach (VehicleColorElement vehicle_color in VehicleColorList)
            {
                if (vehicle_color.SetColor.Equals(preference_color))
                {
                    // For one vehicle type in its first color, when the selected country is not
                    // MYS, nonTelderiaColor replaces the listed material, but only if that field
                    // is assigned. This reads LocalizationManager.instance, so that instance must
                    // exist before Activate is called.
                    if ((CarType == VehicleType.LAMBORGHINI && preference_color == VehicleColor.CHOICE_ONE) && LocalizationManager.instance.SelectedCountry != LocalizationManager.Country.MYS && nonTelderiaColor != null)
                    {
                        foreach (MeshRenderer render in currentRenderer)
                        {
                            render.material = nonTelderiaColor.SetMaterial;
                        }
                        SetupVehicleMaterials(nonTelderiaColor.SetMaterial);
                    }
                    else
                    {
                        foreach (MeshRenderer render in currentRenderer)
                        {
                            render.material = vehicle_color.SetMaterial;
                        }
                        SetupVehicleMaterials(vehicle_color.SetMaterial);
                    }

                    break;
                }
            }
        }

        public void SetBrakes(bool braking)
        {
            foreach(MeshRenderer render in currentRenderer)
            {
                // Assigning the whole array switches each renderer between one material slot and
                // two, the second holding BrakingMaterial.
                render.materials = braking ? BrakeMaterialSet : DriveMaterialSet;
            }
        }
    }
}
