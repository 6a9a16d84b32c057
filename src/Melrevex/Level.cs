/*
 * Serializable description of one level, edited in the inspector as part of another component. It
 * holds the level's name and number, environment assets, track section prefabs and section count,
 * time limit, AI personalities and extra scene objects, and it runs no logic of its own.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Melrevex
{
    [System.Serializable]
    public class Level
    {
        public string LevelName;

        [Header("PROCEDURAL ENVIRONMENT GENERATION VARIABLES AND ASSETS")]
        [Tooltip("Assets and variables required for proper procedural environment generation")]
        public Material SkyBox;
        public GameObject TerrainPrefab;
        public GameObject TreePrefab;

        [Header("PROCEDURAL TRACK GENERATION VARIABLES AND ASSETS")]
        [Tooltip("Assets and variables required for proper procedural level generation")]
        public int LevelNumber;
        [Header("PROCEDURAL TRACK GENERATION VARIABLES AND ASSETS")]
        [Tooltip("Assets and variables required for proper procedural level generation")]
        public int SecondsToComplete;
        /// <summary>
        /// Number of track sections, kept as an ObscuredInt so the value is not held as a plain int
        /// in memory.
        /// </summary>
        public ObscuredInt SectionsToBuild;

        public GameObject StartTunnelSectionPrefab;
        public GameObject EndTunnelSectionPrefab;
        public GameObject StraightTrackSectionPrefab;
        public GameObject CurveLeftTrackSectionPrefab;
        public GameObject CurveRightTrackSectionPrefab;
        public List<LevelledTrackSections> DefinedTrackSections;

        public List<Personality> AIPersonalities;

        public GameObject WeatherEffect;
        public GameObject InfiniteLevel;
    }
}
