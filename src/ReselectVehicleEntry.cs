/*
 * Inspector record linking an id to a vehicle type, a color and a list of scene objects, exposed
 * through read-only properties; the object list is handed out as stored, so changes by callers
 * change the entry.
 */
using System.Collections.Generic;
using UnityEngine;
using Melrevex;

[System.Serializable]
public class ReselectVehicleEntry
{
    [SerializeField]
    private int id;

    [SerializeField]
    private List<GameObject> entry_objects;

    [SerializeField]
    private VehicleType entry_type;

    [SerializeField]
    private VehicleColor entry_color;

    public int get_id
    {
        get
        {
            return id;
        }
    }

    public List<GameObject> get_objects
    {
        get
        {
            return entry_objects;
        }
    }

    public VehicleType get_type
    {
        get
        {
            return entry_type;
        }
    }

    public VehicleColor get_color
    {
        get
        {
            return entry_color;
        }
    }
}
