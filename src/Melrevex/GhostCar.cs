/*
 * Drives one AI car by chasing an invisible target object that is moved from waypoint to waypoint.
 * The caller runs SetupPlayer to pick the body and tuning, adds the route with AddTravelPoints,
 * then calls StartProcess to place the target and start the Steer coroutine. Steer turns the
 * wheels toward the target at a set interval, and OnTriggerEnter advances the target and schedules
 * boosting. FixedUpdate caps speed and detects stuck or flipped states, which send the car back to
 * its last reached waypoint through CrashRoutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

namespace Melrevex
{
public class GhostCar : MonoBehaviour
{
    protected List<Waypoint> TravelPoints = new List<Waypoint>();
    public Personality AIPersonality;
    public ParticleSystem MinimapBlip;
    public MeshRenderer AttachedMeshRenderer;
    [SerializeField]
    private ObscuredTypes.ObscuredFloat MaxSteerAngle;
    [SerializeField]
    private ObscuredTypes.ObscuredFloat BoostPower;
    [SerializeField]
    private ProjectileEjector AttachedProjectileEjector;
    /// <summary>
    /// Counts consecutive physics steps spent slow while driving; FixedUpdate respawns the car once
    /// it passes 200.
    /// </summary>
    protected ObscuredTypes.ObscuredInt StuckIndicator = 0;
    /// <summary>
    /// Each point adds 30% to drive torque and shortens the boost reaction delay; see DoBoost and
    /// GetReactionTime.
    /// </summary>
    protected ObscuredTypes.ObscuredInt RubberbandRating = 0;

    protected ObscuredTypes.ObscuredFloat MaxSpeed;
    protected ObscuredTypes.ObscuredFloat SteerCorrectionFrequency;
    protected ObscuredTypes.ObscuredFloat SteerCorrectionTolerance;
    protected ObscuredTypes.ObscuredFloat WaypointInaccuracy;
    protected ObscuredTypes.ObscuredFloat ReactionTime;
    protected Quaternion reviveRotation;
    public TrackSection GetCurrentTrackSection {
        get {
            return CurrentTrackSection;
        }
    }
    protected ObscuredTypes.ObscuredFloat SteerAngle = 0f;
    protected ObscuredTypes.ObscuredFloat Boost = 1f;
    protected ObscuredTypes.ObscuredBool Move = true;
    protected ObscuredTypes.ObscuredBool Crashed = false;
    private bool revivable = true;

    protected WheelHit wheelHit;
    public Rigidbody AttachedRigidbody;
    public GameObject TargetObjectPrefab;
    protected GameObject TargetObject;
    /// <summary>
    /// Left and Right are markers on either side of the car, and whichever is nearer the target
    /// decides the steering direction.
    /// </summary>
    public GameObject Left;
    public GameObject Right;
    public GameObject CustomCenterOfMass;
    protected ObscuredTypes.ObscuredInt CurrentTarget;
    protected ObscuredTypes.ObscuredFloat TorqueValue;

    public List<WheelCollider> SteerWheels;
    public List<WheelCollider> DriveWheels;
    public List<WheelCollider> Wheels;

    [SerializeField]
    private EngineSFXManager EngineSFXManagerShard;
    private List<ParticleSystem> BoostEffect = new List<ParticleSystem>();
    public List<VehicleElement> VehicleElementList;
    private TrackSection CurrentTrackSection;
    private VehicleElement CurrentVehicle;
    private List<Transform> SteerWheelTransformList = new List<Transform>();
    private List<SmokeSpawner> SmokeSpawners;
    private List<Animator> WheelAnimatorList = new List<Animator>();
    protected Vector3 CrossVector;
    protected Vector3 revivePosition;
    private VehicleController PlayerVehicle;
    public SphereCollider AwarenessBounds;

    public int SetRubberbandRating{
        set {
            RubberbandRating = value;
        }
    }

    /// <summary>
    /// Runs until Move is false. Inside the tolerance band the steering snaps to zero, but
    /// tempSteerAngle keeps its value, so the next turn resumes from the previous angle rather than
    /// from zero.
    /// </summary>
    private IEnumerator Steer() //Dedicate a coroutine to only get the steer angle of the ghost car which will ease the computational burden
    {
        ObscuredTypes.ObscuredFloat tempSteerAngle = SteerAngle;
        while(Move)
        {
            if(Mathf.Abs(Vector3.Distance(Left.transform.position, TargetObject.transform.position) - Vector3.Distance(Right.transform.position, TargetObject.transform.position)) < SteerCorrectionTolerance)
            {
                SteerAngle = 0f;
            }
            else{
                // Eases toward MaxSteerAngle by 10% of the remaining gap each tick: with a maximum
                // of 30 and a start of 0, the angle goes 3, 5.7, 8.13.
                tempSteerAngle = Mathf.Lerp(tempSteerAngle, MaxSteerAngle, 0.1f);
                if(Vector3.Distance(Left.transform.position, TargetObject.transform.position) < Vector3.Distance(Right.transform.position, TargetObject.transform.position))
                {
                    SteerAngle = -1*tempSteerAngle;
                }
                else if(Vector3.Distance(Left.transform.position, TargetObject.transform.position) > Vector3.Distance(Right.transform.position, TargetObject.transform.position))
                {
                    SteerAngle = tempSteerAngle;
                }
            }
            foreach(Transform T in SteerWheelTransformList)
            {
                T.localRotation = new Quaternion {
                    eulerAngles = new Vector3(0, SteerAngle, 0.01f)
                };
            }
            foreach(WheelCollider S in SteerWheels)
            {
                S.steerAngle = SteerAngle;
            }
            yield return new WaitForSeconds(SteerCorrectionFrequency);
        }
    }

    /// <summary>
    /// Uses the first VehicleElement whose type matches; if none matches, CurrentVehicle stays null
    /// and the next line throws. Wheels is appended to, not replaced, so it holds the drive wheels
    /// followed by the steer wheels.
    /// </summary>
    public virtual void SetupPlayer(AIPlayer aiplayer, VehicleType vehicle_type, VehicleColor vehicle_color, VehicleController player_vehicle)
    {
        PlayerVehicle = player_vehicle;
        foreach(VehicleElement V in VehicleElementList)
        {
            if(V.GetVehicleType().Equals(vehicle_type))
            {
                CurrentVehicle = V;
                break;
            }
        }
        CurrentVehicle.SetupAICar(vehicle_color);
        Wheels.AddRange(CurrentVehicle.CurrentDriveWheels());
        Wheels.AddRange(CurrentVehicle.CurrentSteerWheels());
        DriveWheels = CurrentVehicle.CurrentDriveWheels();
        SteerWheels = CurrentVehicle.CurrentSteerWheels();
        BoostEffect = CurrentVehicle.GetBoostEffects();
        SteerWheelTransformList = CurrentVehicle.CurrentSteerWheelTransforms();
        SmokeSpawners = CurrentVehicle.CurrentSmokeSpawners();
        WheelAnimatorList = CurrentVehicle.CurrentWheelAnimators();
        ReactionTime = aiplayer.reactiontime;
        foreach(Animator A in WheelAnimatorList)
        {
            A.SetBool("straight", true);
        }
        AIPersonality = aiplayer.personality;
        MaxSpeed = aiplayer.maxspeed;
        MinimapBlip.startColor = aiplayer.materialtint;
        MinimapBlip.Play();
        SteerCorrectionFrequency = aiplayer.steercorrectionfrequency;
        SteerCorrectionTolerance = aiplayer.steercorrectiontolerance;
        WaypointInaccuracy = aiplayer.waypointinaccuracy;
        TorqueValue = aiplayer.torquevalue;
        EngineSFXManagerShard.Drive();
    }

    public void AddTravelPoints(Waypoint target)
    {
        TravelPoints.Add(target);
    }

    /// <summary>
    /// The sounds change only on a transition: the boost sound starts when the car is not already
    /// at full boost, and the drive sound starts when leaving boost.
    /// </summary>
    public void DoBoost(bool boost)
    {
        if(boost && Boost < 1+BoostPower)
        {
            EngineSFXManagerShard.InitiateBoost();
            EngineSFXManagerShard.Boost();
        }
        else if(!boost && Boost > 1)
        {
            EngineSFXManagerShard.Drive();
        }
        ToggleBoostTrail(boost);
        Boost = boost? 1+BoostPower : 1f;
        foreach(WheelCollider WC in DriveWheels)
        {
            // Example while boosting: TorqueValue 100, BoostPower 0.5 and RubberbandRating 1 give
            // 100*1.5*1.3 = 195. A rating of -2 makes the last factor 0.4.
            WC.motorTorque = TorqueValue*Boost*(1+0.3f*RubberbandRating);
        }
    }

    /// <summary>
    /// Needs at least one travel point. The target starts exactly on the first waypoint, without
    /// any inaccuracy offset, and the car starts out boosting.
    /// </summary>
    public void StartProcess()
    {
        AttachedRigidbody.centerOfMass = CustomCenterOfMass.transform.localPosition;
        TargetObject = Instantiate(TargetObjectPrefab, TravelPoints[0].transform.position,  Quaternion.identity);
        // Until the first waypoint is reached the car respawns at its place on the grid.
        revivePosition = transform.position;
        reviveRotation = transform.rotation;
        SteerAngle = 0;
        StartCoroutine(Steer());
        DoBoost(true);
    }

    void FixedUpdate()
    {
        // The engine sound takes speed as a fraction of MaxSpeed, clamped to 0..1.
        EngineSFXManagerShard.UpdateEngineSFX(Mathf.Clamp(AttachedRigidbody.velocity.magnitude, 0, MaxSpeed)/MaxSpeed);
        // The torque and Move checks exclude a car that has finished and is braking. The counter
        // climbs to 200 and resets on the following step, so the crash fires on the 201st
        // consecutive slow step.
        if(AttachedRigidbody.velocity.magnitude < 5 && DriveWheels[0].motorTorque > 0 && Move)
        {
            if(StuckIndicator < 200)
            {
                StuckIndicator++;
            }
            else{
                StuckIndicator = 0;
                OnCarCrash();
            } 
        }
        else {
            if(StuckIndicator != 0){
                StuckIndicator = 0;
            }
        }
        if(AttachedRigidbody.velocity.magnitude > MaxSpeed)
        {
            AttachedRigidbody.velocity = AttachedRigidbody.velocity.normalized*MaxSpeed;
        }
        foreach(Animator A in WheelAnimatorList){
            A.speed = AttachedRigidbody.velocity.magnitude/40;
        }
        if(Wheels[0] != null)
        {
            EvaluateGroundCollision();
        }
        // The dot product is minus the cosine of the tilt from upright, so this holds once the car
        // leans past about 75 degrees. It counts as a crash only when the car is nearly stopped,
        // and Crashed blocks repeats until CrashRoutine clears it.
        if(Vector3.Dot(transform.up, Vector3.down) > -0.25f)
        {
            if(AttachedRigidbody.velocity.magnitude <= 1 && !Crashed)
            {
                Crashed = true;
                OnCarCrash();
            }
        }
        // Screech and tyre smoke start above speed 20 with steering past 75% of MaxSteerAngle,
        // judged by the first steer wheel only.
        if(AttachedRigidbody.velocity.magnitude>20f && Mathf.Abs(SteerWheels[0].steerAngle)>MaxSteerAngle*0.75f){
            EngineSFXManagerShard.Screech(true);
            foreach(SmokeSpawner SS in SmokeSpawners)
            {
                SS.Emit();
            }
        }
        else{
            EngineSFXManagerShard.Screech(false);
        }
    }
    private void EvaluateGroundCollision()
    {
        // Drag stays 0.1 unless some wheel touches Ground, which sets 0.25 and ends the scan, so
        // wheels after that one are not checked for OutOfBounds.
        AttachedRigidbody.drag = 0.1f;
        print("wheels : " + Wheels[0]);
        foreach(WheelCollider W in Wheels)
        {
            if(W.GetGroundHit(out wheelHit))
            {
                if(wheelHit.collider.tag=="OutOfBounds")
                {
                    OnCarCrash();
                }
                else if(wheelHit.collider.tag=="Ground")
                {
                    AttachedRigidbody.drag = 0.25f;
                    break;
                }
            }
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        // Discards vertical velocity on every contact so impacts neither launch the car nor push
        // it down.
        Vector3 VelocityButNotUp = AttachedRigidbody.velocity;
        VelocityButNotUp.y = 0.0f;
        AttachedRigidbody.velocity = VelocityButNotUp;
	}
    void OnCollisionExit(Collision collision)
    {
        switch(collision.collider.tag)
        {
            case "Wall":
                // Leaving a wall clears the stuck count, giving the car a fresh 200 steps.
                StuckIndicator = 0;
                break;
        }
	}

    void OnTriggerEnter(Collider collider)
    {
        // Any trigger entered within 30 units of the player asks the ejector to fire at a point 10
        // ahead of the player. The ejector's own cooldown and angle check decide whether a shot
        // happens.
        if(Vector3.Distance(PlayerVehicle.transform.position, transform.position)<30f)
        {
            AttachedProjectileEjector.Fire(PlayerVehicle.transform.position + PlayerVehicle.transform.forward*10);
        }
        if(collider.CompareTag("ReviveBox"))
        {
            CurrentTrackSection = collider.gameObject.GetComponentInParent<TrackSection>();
        }
        if(collider.CompareTag("WinBox"))
        {
            // Past the finish the car is no longer respawned.
            revivable = false;
        }
        if(collider.gameObject == TargetObject)
        {
            // The revive point is the target's actual position, random offset included.
            revivePosition = TargetObject.transform.position;
            reviveRotation = TargetObject.transform.rotation;
            CurrentTarget+=1;
            if(CurrentTarget < TravelPoints.Count)
            {
                if(TravelPoints[CurrentTarget].direction == Direction.CENTER)
                {
                    // Invoke calls by method name, so renaming TrueBoost or FalseBoost breaks this
                    // without a compile error. Centre waypoints turn boost on and others turn it
                    // off, after a random delay of up to GetReactionTime.
                    Invoke("TrueBoost", Random.Range(0, GetReactionTime));
                }
                else{
                    Invoke("FalseBoost", Random.Range(0, GetReactionTime));
                }
                // The offsets run along world X and Z, up to WaypointInaccuracy each way, whatever
                // the waypoint's orientation.
                TargetObject.transform.position = TravelPoints[CurrentTarget].transform.position + (Vector3.right*Random.Range(-WaypointInaccuracy, WaypointInaccuracy)) + (Vector3.forward*Random.Range(-WaypointInaccuracy, WaypointInaccuracy));
                TargetObject.transform.rotation = TravelPoints[CurrentTarget].transform.rotation;
            }
            else{
                // After the last waypoint, setting Move to false ends the Steer loop and the stuck
                // check. The drive wheels brake at five times the torque, and the steer wheels
                // lock 25 to 40 degrees to a random side.
                Move = false;
                foreach(WheelCollider W in DriveWheels)
                {
                    W.motorTorque = 0f;
                    W.brakeTorque = TorqueValue*5;
                }
                float steer = Random.Range(25f, 40);
                steer = Random.Range(0, 2)==0 ? -steer : steer;
                foreach(WheelCollider W in SteerWheels)
                {
                    W.steerAngle = steer;
                }
                Destroy(TargetObject);
            }
        }
    }

    float GetReactionTime{
        get{
            // For ratings from -2 to 0 the clamp cancels the middle term, leaving ReactionTime.
            // Above 0 the delay shrinks by a quarter per point, so 0.8 at rating 2 gives 0.4.
            // Below -2 it grows, so 0.8 at -3 gives 0.8+0.6-0.4 = 1.0.
            return ReactionTime - RubberbandRating*(ReactionTime/4) + Mathf.Clamp(RubberbandRating, -2, 0)*(ReactionTime/4);
        }
    }

    private void OnCarCrash()
    {
        if(revivable){
            StartCoroutine(CrashRoutine());
        }
    }
    
    IEnumerator CrashRoutine()
    {
        // Kinematic while teleporting so physics does not act on the move; the car is dropped 3
        // units above the last waypoint, or above its grid place before the first.
        AttachedRigidbody.isKinematic = true;
        transform.rotation = reviveRotation;
        transform.position = revivePosition + Vector3.up*3;
        Crashed = false;
        AttachedRigidbody.isKinematic = false;
        // Blinks the renderers ten times, 0.1 s apart in real time so timeScale has no effect. The
        // first toggle hides them and the tenth shows them again, so the car ends visible after
        // about one second.
        float timeout = Time.realtimeSinceStartup + 0.1f;
        for(int flashcount = 10, flashin = 0; flashcount>0; )
        {
            if(Time.realtimeSinceStartup<timeout){
                yield return null;
            }
            else{
                timeout = Time.realtimeSinceStartup + 0.1f;
                flashcount--;
                foreach(MeshRenderer MR in CurrentVehicle.GetComponentsInChildren<MeshRenderer>())
                {
                    MR.enabled = flashin==1;
                }
                flashin = 1-flashin;
            }
        }
        
    }

    bool IsBetween(float min, float max, float inspectedvalue)
    {
        return min < inspectedvalue && inspectedvalue < max;
    }

    private void ToggleBoostTrail(bool toggle)
    {
        if(toggle)
        {
            foreach(ParticleSystem PS in BoostEffect)
            {
                PS.Play();
            }
        }
        else{
            foreach(ParticleSystem PS in BoostEffect)
            {
                PS.Stop();
            }
        }
    }

    /// <summary>
    /// Parameterless wrappers so that DoBoost can be scheduled through Invoke.
    /// </summary>
    void TrueBoost()
    {
        DoBoost(true);
    }

    void FalseBoost()
    {
        DoBoost(false);
    }
}

public class GhostCarPlayer : GhostCar
{
}
}
