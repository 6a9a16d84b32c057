/*
 * At Start, rolls against SpawnChance for each spawner transform, instantiates the rock prefab at
 * each one that passes, and collects every Animator in it into Rocks.
 */
using UnityEngine;
using System.Collections.Generic;
using MelrevexException;
using System;

public class RockSpawner : MonoBehaviour
{
    [SerializeField] List<Transform> Spawners;
    
    [SerializeField] GameObject RockPrefab;

    [SerializeField, Range(0, 100)]private float SpawnChance = 50.0f;

    public List<Animator> Rocks = new List<Animator>();

    private void Start()
    {
        try
        {
            foreach (Transform Current in Spawners)
            {
                if (UnityEngine.Random.Range(0.0f, 100.0f) < SpawnChance)
                {
                    // GetComponentsInChildren also returns an Animator on the spawned root object.
                    foreach (Animator CurrentAnimator in Instantiate(RockPrefab, Current.position, Current.rotation).GetComponentsInChildren<Animator>())
                    {
                        Rocks.Add(CurrentAnimator);
                    }
                }
            }
        }
        catch (Exception e)
        {
            // An exception stops the remaining spawners; rocks already spawned stay in the scene
            // and in Rocks.
            ExceptionUtils.Instance.LogPrintErrorMessage(e, string.Empty, null, string.Empty, string.Empty, 0, true);
        }
    }
}
