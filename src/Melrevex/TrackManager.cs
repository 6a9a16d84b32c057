/*
 * Builds a level's track at runtime from prefab sections, each placed at the previous section's
 * snap point and rotation. StartBuildTrack puts the start tunnel at the origin, copies the level's
 * prefabs and starts BuildTrack. BuildTrack adds random sections one per frame until their build
 * values reach the target, choosing each next pool by height level and snap heading. Each section
 * goes to the track objects and environment managers, and its waypoints go to the ghost cars and
 * the auto-racer. The build then returns to level 0, adds a closing piece and end tunnel, batches
 * meshes and shows the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using MelrevexException;
using LANRAREX.Classes;
using LANRAREX.Unity;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex{
    /// <summary>
    /// Holds one height level's prefab sets. TrackManager indexes the list by position and by a
    /// section's Level, so entry n must hold level n's sections.
    /// </summary>
    [System.Serializable]
    public class LevelledTrackSections
    {
        public int HeightLevel;

        public List<GameObject> NeutralTrackSections;
        public List<GameObject> LeftTrackSections;
        public List<GameObject> RightTrackSections;

        /// <summary>
        /// Used only when closing the track: Down follows a section above level 0, and Up follows
        /// one that is not.
        /// </summary>
        public GameObject DownSection;
        public GameObject UpSection;
    }

    public class TrackManager : MonoBehaviour{
        public TrackSection currentSection;
        public TrackObjectsManager TrackObjectsManagerReference;
        public ScoreManager ScoreManagerReference;
        public StartCountdown StartCountdownReference;
        public EnvironmentGenerator EnvironmentGeneratorReference;
        public List<GhostCar> GhostCarList;

        [Header("PROCEDURAL GENERATION VARIABLES AND ASSETS")]
        [Tooltip("Assets and variables required for proper procedural track generation. Can and will be overloaded by the LevelManager depending on current level")]
        private ObscuredInt SectionsToBuild;
        /// <summary>
        /// The pool the next random section is drawn from; RecalculateTrackCollection swaps it
        /// after each placement.
        /// </summary>
        private List<GameObject> TrackSections = new List<GameObject>();
        private GameObject EndTunnelSectionPrefab;
        private GameObject StraightTrackSectionPrefab;
        private GameObject CurveLeftTrackSectionPrefab;
        private GameObject CurveRightTrackSectionPrefab;
        private List<LevelledTrackSections> LevelledTrackSections;
        /// <summary>
        /// Only the randomly drawn sections, in build order; the start, closing and tunnel pieces
        /// are not listed.
        /// </summary>
        private List<GameObject> BuiltTrackSections = new List<GameObject>();

        public void StartBuildTrack(Level levelAssets){
            // Any exception is logged and swallowed, so a failure stops the build without reaching
            // callers.
            try{
                currentSection = Instantiate(levelAssets.StartTunnelSectionPrefab, Vector3.zero, Quaternion.identity).GetComponent<TrackSection>();
                currentSection.transform.SetParent(this.transform);

                ApplyLevelAssets(levelAssets);
                ApplyBuildSettings();
                // Ghost cars are captured once here, so any spawned later get no waypoints.
                GhostCarList = new List<GhostCar>(FindObjectsOfType<GhostCar>());
                
                // Assets must be applied before the coroutine starts, because its first draw reads
                // TrackSections.
                StartCoroutine(BuildTrack());
            }
            catch(System.Exception ex){
                ExceptionUtils.Instance.LogPrintErrorMessage(ex);
            }
        }

        private void ApplyLevelAssets(Level levelAssets){
            try{
                SectionsToBuild = levelAssets.SectionsToBuild;
                EndTunnelSectionPrefab = levelAssets.EndTunnelSectionPrefab;
                StraightTrackSectionPrefab = levelAssets.StraightTrackSectionPrefab;
                CurveLeftTrackSectionPrefab = levelAssets.CurveLeftTrackSectionPrefab;
                CurveRightTrackSectionPrefab = levelAssets.CurveRightTrackSectionPrefab;
                LevelledTrackSections = levelAssets.DefinedTrackSections;
            }
            catch(System.Exception ex){
                ExceptionUtils.Instance.LogPrintErrorMessage(ex);
            }
        }

        private void ApplyBuildSettings(){
            try{
                // The first draw comes from the level-0 neutral set, whatever the start tunnel's
                // heading.
                TrackSections = LevelledTrackSections[0].NeutralTrackSections;
            }
            catch(System.Exception ex){
                ExceptionUtils.Instance.LogPrintErrorMessage(ex);
            }
        }

    	private IEnumerator BuildTrack(){
            // The start tunnel's bound is registered, but the tunnel joins neither the objects
            // manager nor the waypoint lists.
            EnvironmentGeneratorReference.AddTrackSections(currentSection.TrackBound);

            VehicleController AutoRacer = FindObjectOfType<VehicleController>();

            
            int built = 0;
            while(built < SectionsToBuild){
                // Placing one section per frame spreads the Instantiate cost.
                yield return new WaitForEndOfFrame();
                currentSection = Instantiate(TrackSections[Random.Range(0, TrackSections.Count)], currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
                currentSection.transform.SetParent(this.transform);
                // Progress counts build values, not sections. With a target of 5 and values 1, 2,
                // 2, the loop stops after three sections, and it can overshoot the target.
                built += currentSection.SectionBuildValue;

                TrackObjectsManagerReference.AddTrackSections(currentSection);
                EnvironmentGeneratorReference.AddTrackSections(currentSection.TrackBound);
                BuiltTrackSections.Add(currentSection.gameObject);
                
                foreach(Waypoint wp in currentSection.TrackWaypoints){
                    foreach(GhostCar ghostcar in GhostCarList){
                        ghostcar.AddTravelPoints(wp);
                    }
                    AutoRacer.AddWaypoint(wp);
                }
                // Called after every section, so the racer is started again each time its waypoint
                // list grows.
                AutoRacer.StartAutoRacer();
                RecalculateTrackCollection();
            }

            AttachEndSection();
            TrackObjectsManagerReference.Initialize();
            EnvironmentGeneratorReference.StartEnvironmentGeneration();
            BatchTrackSections();
            StartCountdownReference.gameObject.SetActive(true);
        }

        public void BatchTrackSections(){
            // Combines static meshes under the first built section's parent, which is this object,
            // so every piece parented here is included. Needs at least one built section.
            StaticBatchingUtility.Combine(BuiltTrackSections[0].transform.parent.gameObject);
        }

        /// <summary>
        /// Level 1 sections draw from set 1 and every other level from set 0. Snap yaw above 315 or
        /// below 45 picks neutral, above 180 picks right, below 180 picks left, and exactly 180
        /// picks neutral. So yaw 270 gives right and 90 gives left.
        /// </summary>
        private void RecalculateTrackCollection(){
            switch(currentSection.Level){
                default:
                    if(currentSection.SnapPoint.eulerAngles.y > 315  || currentSection.SnapPoint.eulerAngles.y < 45){
                        TrackSections = LevelledTrackSections[0].NeutralTrackSections;
                    }
                    else if(currentSection.SnapPoint.eulerAngles.y > 180){
                        TrackSections = LevelledTrackSections[0].RightTrackSections;
                    }
                    else if(currentSection.SnapPoint.eulerAngles.y < 180){
                        TrackSections = LevelledTrackSections[0].LeftTrackSections;
                    }
                    else{
                        TrackSections = LevelledTrackSections[0].NeutralTrackSections;
                    }
                    break;
                case 1:
                    if(currentSection.SnapPoint.eulerAngles.y > 315  || currentSection.SnapPoint.eulerAngles.y < 45){
                        TrackSections = LevelledTrackSections[1].NeutralTrackSections;
                    }
                    else if(currentSection.SnapPoint.eulerAngles.y > 180){
                        TrackSections = LevelledTrackSections[1].RightTrackSections;
                    }
                    else if(currentSection.SnapPoint.eulerAngles.y < 180){
                        TrackSections = LevelledTrackSections[1].LeftTrackSections;
                    }
                    else{
                        TrackSections = LevelledTrackSections[1].NeutralTrackSections;
                    }
                    break;
            }
        }

        private void AttachEndSection(){
            // Each down or up prefab must carry a Level nearer 0 than the section before it, or
            // this loop never ends.
            while(currentSection.Level != 0){
                if(currentSection.Level > 0){
                    currentSection = Instantiate(LevelledTrackSections[currentSection.Level].DownSection, currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
                }
                else{
                    currentSection = Instantiate(LevelledTrackSections[currentSection.Level].UpSection, currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
                }
                currentSection.transform.SetParent(this.transform);
                TrackObjectsManagerReference.AddTrackSections(currentSection); 
                EnvironmentGeneratorReference.AddTrackSections(currentSection.TrackBound);
            }

            // The same yaw thresholds as RecalculateTrackCollection pick a straight or a curve to
            // lead into the tunnel.
            if(currentSection.SnapPoint.eulerAngles.y > 315  || currentSection.SnapPoint.eulerAngles.y < 45){
                currentSection = Instantiate(StraightTrackSectionPrefab, currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
            }
            else if(currentSection.SnapPoint.eulerAngles.y > 180){
                currentSection = Instantiate(CurveRightTrackSectionPrefab, currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
            }
            else if(currentSection.SnapPoint.eulerAngles.y < 180){
                currentSection = Instantiate(CurveLeftTrackSectionPrefab, currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
            }
            else{
                currentSection = Instantiate(StraightTrackSectionPrefab, currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
            }
            currentSection.transform.SetParent(this.transform);                        
            TrackObjectsManagerReference.AddTrackSections(currentSection);
            EnvironmentGeneratorReference.AddTrackSections(currentSection.TrackBound);

            // From here on, waypoints go only to the ghost cars; the auto-racer's list ends with
            // the last random section.
            foreach(GhostCar ghostcar in GhostCarList){
                foreach(Waypoint wp in currentSection.TrackWaypoints){
                    ghostcar.AddTravelPoints(wp);
                }
            }
            
            currentSection = Instantiate(EndTunnelSectionPrefab, currentSection.GetSnapPoint(), currentSection.GetSnapPointRotation()).GetComponent<TrackSection>();
            currentSection.transform.SetParent(this.transform);
            EnvironmentGeneratorReference.AddTrackSections(currentSection.TrackBound);

            // Gives every ghost one final centred target 40 units along world z past the tunnel's
            // last waypoint. The object sits at the scene root, and the tunnel needs at least one
            // waypoint.
            GameObject wp_trial = new GameObject();

            
            wp_trial.AddComponent<Waypoint>();
            wp_trial.GetComponent<Waypoint>().direction = Direction.CENTER;

            wp_trial.transform.position = currentSection.TrackWaypoints[currentSection.TrackWaypoints.Count-1].transform.position + new Vector3(0f,0f,40f);

            foreach(GhostCar ghostcar in GhostCarList){
                foreach(Waypoint wp in currentSection.TrackWaypoints){
                    ghostcar.AddTravelPoints(wp);
                }
                ghostcar.AddTravelPoints(wp_trial.GetComponent<Waypoint>());
            }
        }

        /// <summary>
        /// Returns the build-order index among the random sections. Other pieces and unknown
        /// sections give -1, and a null section is logged and also gives -1.
        /// </summary>
        public int GetIndexNumber(TrackSection tracksection){
            try{
                if(BuiltTrackSections.Contains(tracksection.gameObject)){
                    return BuiltTrackSections.IndexOf(tracksection.gameObject);
                }

                return -1;
            }
            catch(System.Exception ex){
                ExceptionUtils.Instance.LogPrintErrorMessage(ex);
            }

            return -1;
        }
    }
}
