/*
 * Chase camera that follows a target transform, pulls back while boosting, eases forward again
 * afterwards and always looks just above a look target. VehicleController drives it: Steer calls
 * SetTurnOffset each frame the car is alive to swing the target sideways, and DoBoost calls
 * ToggleBoost, whose flag LateUpdate reads to choose between boost and normal placement. The VFX
 * preference picks which of the two camera objects is active. The file also holds the preference
 * key names and a helper that joins the stored run statistics into one text line.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using LANRAREX.Unity;
using LANRAREX.Audio;
using UnityStandardAssets.ImageEffects;
using static LANRAREX.Unity.Game;

namespace Melrevex
{
    public class CameraController : MonoBehaviour
    {
        //Camera Targets
        public Transform target;
        public Transform looktarget;

        //Settings
        public ObscuredVector3 offset;
        /// <summary>
        /// Desired local position of the target, rebuilt on each SetTurnOffset call.
        /// </summary>
        public ObscuredVector3 turnoffset;
        public ObscuredFloat maxturnoffset;
        public ObscuredFloat rearoffset;
        private ObscuredFloat smoothtimemultiplier = 1f;
        [SerializeField]
        private float BoostedSmoothMultiplier;
        [SerializeField]
        private GameObject PerformanceCamera;
        [SerializeField]
        private GameObject QualityCamera;
        [SerializeField]
        private List<EdgeDetection> EdgeDetectionList;
        [SerializeField]
        private List<MotionBlur> MotionBlurList;

        //Velocities
        private Vector3 longitudinalVelocity = Vector3.forward;
        /// <summary>
        /// SmoothDamp keeps its running velocity here between calls, so this must stay a field.
        /// </summary>
        private Vector3 lateralVelocity = Vector3.forward;

        //Boost
        private bool boosting;
        /// <summary>
        /// Boost pull-back phase, running from -0.25 toward 0.25; the camera sits at |value| - 0.5
        /// along the target's forward, about 0.25 to 0.5 units behind it.
        /// </summary>
        private float distance_multiplier = -0.25f;
        /// <summary>
        /// Amount added to distance_multiplier per boosted frame; it shrinks by 0.03 each boosted
        /// frame, so the pull-back slows down.
        /// </summary>
        private float distance_multiplier_step = 0.05f;
        /// <summary>
        /// Offset left from the last boosted frame; after boost ends it decays toward 0 so the
        /// camera glides back instead of jumping.
        /// </summary>
        private float after_offset;

        private void Start()
        {
            // The two camera objects are mutually exclusive: VFX on enables the quality one,
            // otherwise the performance one, and a missing key counts as off.
            QualityCamera.SetActive(ObscuredPrefs.GetBool("VFX", false));
            PerformanceCamera.SetActive(!ObscuredPrefs.GetBool("VFX", false));
        }

        // Setting a smooth camera turn track
        public void SetTurnOffset(float offset)
        {
            // offset here is the float parameter, which hides the offset field; Steer passes steer
            // angle over MaxSteerAngle. Example: offset 0.5, maxturnoffset 2 and rearoffset 3 give
            // a goal of (1, 1, -3), approached with a 0.2 s smooth time.
            turnoffset = Vector3.right * offset * maxturnoffset + Vector3.back * rearoffset + Vector3.up;
            target.localPosition = Vector3.SmoothDamp(target.localPosition, turnoffset, ref lateralVelocity, 0.2f);  // Smooth camera using Vector3.SmoothDamp
        }

        private void LateUpdate()
        {
            // While the target is below y 0 on level 4 the camera position isn't updated; the
            // LookAt at the end still turns it toward the look target.
            if (target.position.y < 0 && ObscuredPrefs.GetInt("CURRENTLEVEL").Equals(4))
            {
            }
            else
            {
                if (!boosting)
                {
                    // Outside boost the ramp is reset, so the next boost starts at -0.25 with a
                    // step of 0.1.
                    distance_multiplier = -0.25f;
                    distance_multiplier_step = 0.1f;
                    // Eases 10% per frame: an after_offset of -0.42 becomes -0.378, then about
                    // -0.34.
                    after_offset = Mathf.Lerp(after_offset, 0f, 0.1f);
                    transform.position = target.position + target.forward * after_offset;
                }
                else
                {
                    // Trace from the reset values: -0.25 becomes -0.15 with step 0.07, then -0.08
                    // with step 0.04, then -0.04, so the camera goes 0.35, 0.42 and 0.46 units
                    // behind the target.
                    if (distance_multiplier < 0.25f)
                    {
                        distance_multiplier += distance_multiplier_step;
                    }

                    if (distance_multiplier_step > 0.01f)
                    {
                        distance_multiplier_step -= 0.03f;
                    }

                    transform.position = target.position + target.forward * ((Mathf.Abs(distance_multiplier) - 0.5f));
                    // Stored so the glide back after boost starts from where the camera is now.
                    after_offset = (Mathf.Abs(distance_multiplier) - 0.5f);
                }
            }

            // Aims one unit above the look target, keeping world up.
            transform.LookAt(looktarget.position + Vector3.up, Vector3.up);
        }

        public void ToggleBoost(bool toggle)
        {
            // LateUpdate reads this flag each frame to choose the placement.
            boosting = toggle;
            smoothtimemultiplier = toggle ? BoostedSmoothMultiplier : 1f;

            foreach(MotionBlur motionBlur in MotionBlurList)
            {
                // Stronger blur while boosting: 0.4 against 0.2 otherwise.
                motionBlur.blurAmount = toggle ? 0.4f : 0.2f;
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            // Coin animators run only while the coin is inside this camera's trigger volume and
            // are switched off again on exit.
            if (collider.tag == "Coin")
            {
                collider.GetComponent<Animator>().enabled = true;
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if(collider.tag == "Coin")
            {
                collider.GetComponent<Animator>().enabled = false;
            }
        }

        public void ToggleVFX()
        {
            Manager.ToggleVFX();
            // Read after Manager.ToggleVFX so the cameras match the flipped preference.
            QualityCamera.SetActive(ObscuredPrefs.GetBool("VFX", false));
            PerformanceCamera.SetActive(!ObscuredPrefs.GetBool("VFX", false));
        }
    }

    /// <summary>
    /// Key names for values stored through ObscuredPrefs; VehicleController and CameraController
    /// also use several of the same texts as literals, so a rename here must match those strings.
    /// </summary>
    public abstract class PlayerPrefsKeys
    {
        //Player Selections
        public const string VehicleSelectionID = "VEHICLESELECTIONID";
        public const string VehicleSelection = "VEHICLESELECTION";
        public const string ColorSelection = "COLORSELECTION";
        public const string CurrentLevel = "CURRENTLEVEL";

        //Player Score
        public const string PlayerScore = "CURRENTSCORE";

        //Persisting Power Up
        public const string VehicleDurability = "VEHICLEDURABILITY";

        //Individual Scores
        public const string PreviousLevelScore      = "PREVIOUSLEVELSCORE";
        public const string CompletionTime          = "COMPLETIONTIME";
        public const string CompletionTimeScore     = "COMPLETIONTIMESCORE";
        public const string StarCollection          = "STARCOLLECTION";
        public const string StarCollectionScore     = "STARCOLLECTIONSCORE";
        public const string Collision               = "COLLISIONS";
        public const string CollisionScore          = "COLLISIONSSCORE";
        public const string BoostCollected          = "BOOSTCOLLECTED";

        //Trace Reason
        public static string TraceActionAdditionalData(string comments)
        {
            // Joins the stored run statistics into one line, reading 0 for any missing number, and
            // appends the caller's comments last.
            return "Player Name : " + ObscuredPrefs.GetString("NAME", "<default_cheater>")
                + ", Previous Level Score : " + ObscuredPrefs.GetInt(PreviousLevelScore, 0)
                + ", Completion Time : " + ObscuredPrefs.GetInt(CompletionTime, 0)
                + ", Completion Time Score : " + ObscuredPrefs.GetInt(CompletionTimeScore, 0)
                + ", Star Collection : " + ObscuredPrefs.GetInt(StarCollection, 0)
                + ", Star Collection Score : " + ObscuredPrefs.GetInt(StarCollectionScore, 0)
                + ", Collisions : " + ObscuredPrefs.GetInt(Collision, 0)
                + ", Collisions Score : " + ObscuredPrefs.GetInt(CollisionScore, 0)
                + ", Total Score : " + ObscuredPrefs.GetInt(PlayerScore, 0)
                + ", Boost Collected : " + ObscuredPrefs.GetInt(BoostCollected, 0)
                + ", Additional Info : " + comments;
        }
    }
}
