/*
 * Inspector data rows: one pairs a vehicle color with its material, the other is a tilt band that
 * VehicleController.Steer uses to scale steering.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex
{
	[Serializable]
	public class VehicleColorElement
	{
		public VehicleColor SetColor;
		public Material SetMaterial;
	}

	[Serializable]
	public class TiltSensitivityThreshold
	{
		public ObscuredFloat TiltValue;
		public ObscuredFloat Multiplier;
	}
}
