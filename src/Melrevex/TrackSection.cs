/*
 * Marks where the next section attaches and which waypoints, spawn points and bound it offers,
 * with SectionBuildValue weighting it in the build count. SetObject places one random prefab at
 * each spawn point and does nothing when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melrevex{
    public class TrackSection : MonoBehaviour{
    	public Transform SnapPoint;
    	public List<Waypoint> TrackWaypoints;
    	public List<Transform> SpawnPoints;
    	public List<GameObject> TrackObjectsList;
    	public BoxCollider TrackBound;
        public int Level;
        public int SectionBuildValue = 1;

    	public Vector3 GetSnapPoint(){
    		return SnapPoint.position;
    	}

        public Quaternion GetSnapPointRotation(){
            return SnapPoint.rotation;
        }

    	public void SetObject(){
    		if(TrackObjectsList.Count > 0){
	    		foreach(Transform t in SpawnPoints){
	    			Instantiate(TrackObjectsList[Random.Range(0, TrackObjectsList.Count)], t.position, t.rotation);
	    		}
	    	}
    	}
    }
}
