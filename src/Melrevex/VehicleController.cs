/*
 * Player car logic. At start it loads the selected vehicle from saved preferences, takes that
 * vehicle's wheels, effects and handling multipliers, and then runs a small state machine over
 * CARSTATE. The on-screen buttons call DoThrottle, DoBrake, DoCruise and DoBoost to change state;
 * Update steers from device tilt and refreshes the gauges; FixedUpdate applies motor and brake
 * torque for the current state and burns boost fuel. Collisions and triggers cost or restore
 * durability, refill fuel, start oil slicks and record checkpoints, and several run totals are
 * written to ObscuredPrefs. DEAD blocks control input until a revive coroutine puts the car back
 * at the last checkpoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.EventSystems;
using static LANRAREX.Unity.Game;
using LANRAREX.Audio;

namespace Melrevex{

public class VehicleController : MonoBehaviour {

  [HeaderAttribute("AutoRacer")]
  [SerializeField] bool AutoRacer = false;
  [SerializeField] GameObject AutoRacerWaypointPrefab = null;
  [SerializeField] Transform Left = null;
  [SerializeField] Transform Right = null;

  /// <summary>
  /// Counts AutoRacer passes spent slow with motor torque on; at 700 the car is revived.
  /// </summary>
  int StuckIndicator = 0;

  /// <summary>
  /// Index into WaypointReferenceList of the waypoint the marker currently sits on.
  /// </summary>
  int AutoRacerCurrentWaypointIndex = 0;

  /// <summary>
  /// Moving marker that the AutoRacer steers toward; StartAutoRacer creates it and AutoRacerRoutine
  /// destroys it past the last waypoint.
  /// </summary>
  [SerializeField]GameObject AutoRacerWaypoint;
  List<Waypoint> WaypointReferenceList = new List<Waypoint>();

/// <summary>
/// Scanned in list order by Steer; the first row whose TiltValue exceeds the absolute tilt scales
/// the angle.
/// </summary>
[SerializeField]List<TiltSensitivityThreshold>TiltSensitivityThresholdTable = null;

  [SerializeField]PhysicMaterial SlidingCarPhysmat = null;

  [SerializeField]CameraController CameraControllerShard = null;

  [SerializeField]GameObject WallstrikeEffect = null;
  [SerializeField]GameObject OilSlickEffect = null;
  [SerializeField]GameOverManager GameOverManagerShard = null;
  [SerializeField]ReviveManager RevivePanel = null;
  [SerializeField]LevelManager LevelManagerShard = null;

  [SerializeField]ParticleSystem ToonTextBangEffect = null;
  /// <summary>
  /// Filled from the current vehicle in InitializeVehicle; LensFlareRoutine and ToggleBoostTrail
  /// read a LensFlare from each entry.
  /// </summary>
  List<ParticleSystem>BoostEffect = null;

  [SerializeField]GameObject DrivingUI = null;
  [SerializeField]Rigidbody AttachedRigidbody = null;
  [SerializeField]Transform Forward = null;
  [SerializeField]Transform CustomCenterOfMass = null;
  [SerializeField]Transform Accelerometer = null;
  [SerializeField]Transform CameraTarget = null;
  [SerializeField]Image BoostFuelGaugeIndicator = null;
  [SerializeField]Image VehicleDurabilityIndicator = null;

  [SerializeField]Slider SteerSlider = null;

  [SerializeField]Text OilSlickDurationText = null;
  [SerializeField]TextMeshProUGUI VehicleDurabilityText = null;

  [SerializeField]ScoreManager ScoreManagerReference = null;
  [SerializeField]CameraController CameraControllerReference = null;

  [SerializeField]ObscuredBool CruiseControlToggle;

  [SerializeField]ObscuredFloat SteerAngle;
  [SerializeField]ObscuredFloat MaxSteerAngle;
  [SerializeField]ObscuredFloat TargetSteerAngle;
  [SerializeField]ObscuredFloat TorqueValue;
  [SerializeField]ObscuredFloat BrakeTorque;
  [SerializeField]ObscuredFloat MaxSpeed;
  [SerializeField]ObscuredFloat BoostPower;
  [SerializeField]ObscuredFloat OilSlickMultiplierValue;
  [SerializeField]ObscuredInt OilSlickDuration;
  [SerializeField]ObscuredInt MaxVehicleDurability;

  [SerializeField]List<VehicleElement>VehicleList = null;

  /// <summary>
  /// Boost fuel on a 0 to 100 scale: Refuel clamps it to 100 and the gauge divides by 100; Start
  /// sets it to 50.
  /// </summary>
  [SerializeField]ObscuredFloat BoostFuelGaugeRemainder;
  /// <summary>
  /// 1 means no boost; DoBoost sets 1 + boost × BoostPower, and FixedUpdate multiplies motor torque
  /// by it.
  /// </summary>
  [SerializeField]ObscuredFloat BoostMultiplier = 1f;
  /// <summary>
  /// Nonzero only during an oil slick; Steer clamps it into 1..1.5, so 0 has no effect.
  /// </summary>
  [SerializeField]ObscuredFloat OilSlickMultiplier;

  [SerializeField]List<WheelCollider> DriveWheels = null;
  [SerializeField]List<WheelCollider> SteerWheels = null;
  List<Transform> SteerWheelTransformList = new List<Transform>();
  List<WheelCollider> Wheels = null;
  List<Animator> WheelAnimatorList = new List<Animator>();

  [SerializeField]Text AccelerometerText = null;

  [SerializeField]Text DebugText = null;
  [SerializeField]ObscuredInt DebugSelection;
  List<SmokeSpawner>SmokeSpawners = null;

  /// <summary>
  /// Held for one second after a wall vibration so contact on every physics step doesn't vibrate
  /// nonstop.
  /// </summary>
  bool vibrated = false;
  WaitForSeconds waitOneSec = new WaitForSeconds(1f);

  /// <summary>
  /// Saved totals from the start of the run, put back by SaveVehicleDurability(true).
  /// </summary>
  ObscuredInt StartStarCount = 0;
  ObscuredInt StartCollisionCount = 0;
  ObscuredInt StartBoostCount = 0;
  /// <summary>
  /// Walls hit during this run, kept apart from the saved total.
  /// </summary>
  ObscuredInt Collisions = 0;

  bool MenuActivatable = false;
  public bool GetMenuActivatable { get { return MenuActivatable; } }

  [SerializeField]EngineSFXManager EngineSFXManagerShard = null;
  public bool OutOfBoost { get { return BoostFuelGaugeRemainder > 0f ? false : true; } }

  ObscuredFloat HandlingMultiplier;
  ObscuredFloat AccelerationMultiplier;
  ObscuredFloat SpeedMultiplier;
  ObscuredInt VehicleDurability;
  /// <summary>
  /// Consecutive one-second checks in EvaluatePlayerStuck that found no movement while torque was
  /// applied.
  /// </summary>
  ObscuredInt StuckCheckCounter;
  [SerializeField]VehicleElement CurrentVehicle;

  /// <summary>
  /// Seconds left in the current oil slick; above 0 means an Oilslicked coroutine is running.
  /// </summary>
  ObscuredInt OilSlickDurationRemainder;

  [SerializeField]Material BrakingMaterial = null;

  ObscuredVector3 drivingForce;

  /// <summary>
  /// Last checkpoint from a ReviveBox; until one is reached it is the world origin with the start
  /// rotation.
  /// </summary>
  ObscuredVector3 revivePosition;
  Coroutine ReviveFlashRoutine;
  Coroutine wallStrikeCo;
  Quaternion reviveRotation;
  /// <summary>
  /// Position at the previous stuck check, starting at the origin.
  /// </summary>
  ObscuredVector3 previousCheckLocation;

  [SerializeField]ParticleSystem BoostParticles = null;

  public CARSTATE currentState = new CARSTATE();

  Vector3 refVelocity;
  ObscuredVector3 accelerometerAngle = Vector3.zero;

  PointerEventData eventData = null;

  WheelHit wheelHit = new WheelHit();

  Dictionary<WheelCollider, WheelHit> WheelHitTable;

  /// <summary>
  /// Lets only one DurabilityFlashingRoutine run at a time; clearing it ends the flashing loop.
  /// </summary>
  bool low_durability = false;

  public enum CARSTATE{

    ACCELERATING,BRAKING,CRUISING,DEAD

  }

  public float GetVelocity(){
    // Speed is clamped to 0..40 and divided by 13.333333, giving 0..3; a speed of 20 returns 1.5.
    return Mathf.Clamp(AttachedRigidbody.velocity.magnitude,0f,40f)/13.333333f;
  }

  /// <summary>
  /// This routine drives the car by itself. While AutoRacer is on, each pass waits 3 seconds, moves
  /// the marker to the current waypoint and throttles, and it boosts at waypoints whose direction
  /// is CENTER. Steering runs on every pass, whether AutoRacer is on or off. Past the last waypoint
  /// it brakes, swerves and ends.
  /// </summary>
  IEnumerator AutoRacerRoutine(){
    while (true) {
      if (AutoRacer) {
  
  
        yield return new WaitForSeconds(3f);
  
        if (AutoRacerCurrentWaypointIndex < WaypointReferenceList.Count) {
  
        if(WaypointReferenceList[AutoRacerCurrentWaypointIndex].direction == Direction.CENTER){
          DoBoost(1);
        }
        DoThrottle();
        AutoRacerWaypoint.transform.position = WaypointReferenceList[AutoRacerCurrentWaypointIndex].transform.position;
        AutoRacerWaypoint.transform.rotation = WaypointReferenceList[AutoRacerCurrentWaypointIndex].transform.rotation;
        }
        else
        {
          foreach (var wheel in DriveWheels) {
            wheel.motorTorque = 0;
            // Past the last waypoint: cut power, brake at five times TorqueValue and lock the
            // steering 25 to 40 degrees to a random side.
            wheel.brakeTorque = TorqueValue*5;
          }
          float steer = UnityEngine.Random.Range(25f,40f);
          steer = UnityEngine.Random.Range(0,2) == 0 ? -steer : steer;
          foreach (var wheel in SteerWheels) {
            wheel.steerAngle = steer;
          }
          Destroy(AutoRacerWaypoint);
          yield break;
        }
        // The stuck check runs once per pass, and each pass includes the 3-second wait above;
        // reaching 700 sets DEAD and revives the car at its checkpoint.
        if (AttachedRigidbody.velocity.magnitude < 5f && DriveWheels[0].motorTorque>0f) {
          if (StuckIndicator < 700) {
            StuckIndicator++;
          }else{
            StuckIndicator = 0;
            currentState = CARSTATE.DEAD;
            DoRevive();
          }
        }else if (StuckIndicator != 0) {
          StuckIndicator = 0;
        }
  
      }
      // Steers toward the marker by comparing its distances from the Left and Right points: within
      // 0.5 of each other it goes straight, otherwise the angle eases 10% per frame toward full
      // lock on the nearer side. From 0 with MaxSteerAngle 30, the first frame toward the left
      // gives -3.
      if (Mathf.Abs(Vector3.Distance(Left.position,AutoRacerWaypoint.transform.position)-Vector3.Distance(Right.position,AutoRacerWaypoint.transform.position)) < 0.5f) {
        TargetSteerAngle = 0f;
      }else if (Vector3.Distance(Left.position,AutoRacerWaypoint.transform.position) < Vector3.Distance(Right.position,AutoRacerWaypoint.transform.position)) {
        TargetSteerAngle = Mathf.Lerp(TargetSteerAngle,-MaxSteerAngle,0.1f);
      }else if (Vector3.Distance(Left.position,AutoRacerWaypoint.transform.position) > Vector3.Distance(Right.position,AutoRacerWaypoint.transform.position)) {
        TargetSteerAngle = Mathf.Lerp(TargetSteerAngle,MaxSteerAngle,0.1f);
      }
      yield return null;
    }
  }

  void Start(){
    // Must run first: CurrentVehicle, BoostEffect and the saved durability come from here, and
    // every line below reads the chosen vehicle.
    InitializeVehicle();
    StuckCheckCounter = 0;
    revivePosition = Vector3.zero;
    reviveRotation = transform.rotation;
    // Each run starts with half a tank.
    BoostFuelGaugeRemainder = 50f;
    OilSlickMultiplier = 0f;
    Wheels = new List<WheelCollider>(CurrentVehicle.GetComponentsInChildren<WheelCollider>());
    DriveWheels = CurrentVehicle.CurrentDriveWheels();
    SteerWheels = CurrentVehicle.CurrentSteerWheels();
    SteerWheelTransformList = CurrentVehicle.CurrentSteerWheelTransforms();
    SmokeSpawners = CurrentVehicle.CurrentSmokeSpawners();
    WheelAnimatorList = CurrentVehicle.CurrentWheelAnimators();
    SpeedMultiplier = CurrentVehicle.GetSpeedMultiplier();
    AccelerationMultiplier = CurrentVehicle.GetAccelerationMultiplier();
    HandlingMultiplier = CurrentVehicle.GetHandlingMultiplier();
    // With cruise control the car starts out coasting, otherwise accelerating.
    currentState = CruiseControlToggle ? CARSTATE.CRUISING : CARSTATE.ACCELERATING;
    StartCoroutine(EvaluatePlayerStuck());
    // LensFlareRoutine reads BoostEffect, which InitializeVehicle has already filled.
    StartCoroutine(LensFlareRoutine());
    // Snapshots of the saved totals, so a full restore can undo what this run added.
    StartStarCount = ObscuredPrefs.GetInt("STARCOLLECTION");
    StartCollisionCount = ObscuredPrefs.GetInt("COLLISIONS");
    StartBoostCount = ObscuredPrefs.GetInt("BOOSTCOLLECTED");
  }

  public void AddWaypoint(Waypoint waypoint){
    // Waypoints are kept only in AutoRacer mode, in the order they are added, which is the order
    // they are driven.
    if (AutoRacer) {
      WaypointReferenceList.Add(waypoint);
    }
  }

  public void StartAutoRacer(){
    if (AutoRacer) {
      // Needs at least one registered waypoint, since the marker is placed on the current index (0
      // at first).
      AutoRacerWaypoint = Instantiate(AutoRacerWaypointPrefab,WaypointReferenceList[AutoRacerCurrentWaypointIndex].transform.position,WaypointReferenceList[AutoRacerCurrentWaypointIndex].transform.rotation);
      StartCoroutine(AutoRacerRoutine());
    }
  }

  public int GetCollisionCount { get{ return Collisions; } }

  IEnumerator LensFlareRoutine(){
    List<LensFlare> LensFlareFX = new List<LensFlare>();
    foreach (var effect in BoostEffect) {
      LensFlareFX.Add(effect.GetComponent<LensFlare>());
    }
    while (true) {
      yield return null;
      foreach (var flare in LensFlareFX) {
        // Flickers every frame: brightness is a random value in 0.57..0.9.
        flare.brightness = UnityEngine.Random.Range(-0.1f,1f)*0.3f+0.6f;
      }
    }
  }

  /// <summary>
  /// The slick lasts OilSlickDuration seconds and counts down once per second. It ends early if the
  /// car dies, and the multiplier and the remainder are reset to 0 when it is over.
  /// </summary>
  private IEnumerator Oilslicked(){
    OilSlickMultiplier = OilSlickMultiplierValue;
    OilSlickDurationRemainder = OilSlickDuration;
    OilSlickEffect.SetActive(true);
    while (OilSlickDurationRemainder > 0) {
      if (currentState == CARSTATE.DEAD) { break; }
      // The text shows the value before the decrement, so a duration of 3 displays 3, 2, 1, one
      // second apart.
      OilSlickDurationText.text = OilSlickDurationRemainder.ToString();
      OilSlickDurationRemainder--;
      yield return waitOneSec;
    }
    OilSlickEffect.SetActive(false);
    OilSlickMultiplier = 0f;
    OilSlickDurationRemainder = 0;
  }

  /// <summary>
  /// This only does anything when full_restore is true. It then restores and stores full durability and puts the
  /// star, collision and boost totals back to their values from the start of the run.
  /// </summary>
  public void SaveVehicleDurability(bool full_restore){
    if (full_restore) {
      VehicleDurability = MaxVehicleDurability;
      ObscuredPrefs.SetInt("VEHICLEDURABILITY",MaxVehicleDurability);
      ObscuredPrefs.SetInt("STARCOLLECTION",StartStarCount);
      ObscuredPrefs.SetInt("COLLISIONS",StartCollisionCount);
      ObscuredPrefs.SetInt("BOOSTCOLLECTED",StartBoostCount);
      ObscuredPrefs.Save();
    }
  }

  public void ResetVehicleDurability(){
    // With the key removed, the next InitializeVehicle starts from MaxVehicleDurability.
    ObscuredPrefs.DeleteKey("VEHICLEDURABILITY");
    ObscuredPrefs.Save();
  }

  void OnCollisionEnter(Collision collision){
    // Every collision pops the bang effect at the first contact point.
    ToonTextBangEffect.transform.position = collision.contacts[0].point;
    ToonTextBangEffect.Emit(1);

    if (collision.collider.gameObject.GetComponent<TerrainCollider>() != null) {
      // Terrain contact switches that terrain collider off for one second.
      StartCoroutine(TerrainColliderDisabler(collision.collider.gameObject.GetComponent<TerrainCollider>()));
    }
    switch(collision.collider.tag){
      case "Wall":
        // Angle between the contact normal and the line from the contact point to the car's
        // center. Every wall hit costs 1 durability and adds 1 to both the run count and the saved
        // COLLISIONS total; under 10 degrees the car also loses 90% of its speed.
        float angle = Vector3.Angle(collision.contacts[0].normal,transform.position-collision.contacts[0].point);
          CarHit();
          Collisions++;
          ObscuredPrefs.SetInt("COLLISIONS",ObscuredPrefs.GetInt("COLLISIONS")+1);
          ObscuredPrefs.Save();
        if (angle < 10f) {
          // The same as scaling velocity by 0.1: a speed of 30 becomes 3.
          AttachedRigidbody.velocity = AttachedRigidbody.velocity.normalized * AttachedRigidbody.velocity.magnitude * 0.1f;
        }
      break;

      case "Oilslick":
        EngineSFXManagerShard.Impact(collision.collider.tag);
        // A second slick during a running one only resets the countdown, so a single Oilslicked
        // coroutine keeps running.
        if (OilSlickDurationRemainder > 0) {
          OilSlickDurationRemainder = OilSlickDuration;
        }else{
          StartCoroutine(Oilslicked());
        }
      break;
      default:
        // Only colliders whose rigidbody is tagged AI cost durability here; other hits only show
        // the bang effect.
        if (collision.collider.attachedRigidbody != null) {
          if (collision.collider.attachedRigidbody.tag.Equals("AI")) {
            Manager.Vibrate(500);
            EngineSFXManagerShard.Impact(collision.collider.tag);
            CarHit();
          }
        }
      break;
    }
  }
  void OnCollisionStay(Collision collision){
    switch(collision.collider.tag){
      case "Wall":
        // Runs on every physics step of wall contact: above speed 3 each step spawns a one-second
        // strike effect, and the vibrated flag limits vibration to one per second.
        if (AttachedRigidbody.velocity.magnitude > 3f) {
          wallStrikeCo = StartCoroutine(OnWallStrike(collision.contacts[0].point,Quaternion.LookRotation(collision.contacts[0].normal,Vector3.up)));
          if (!vibrated) {
            StartCoroutine(CommenceVibrationWithDelay(500));
          }
        }
      break;
      default:break;
    }
  }

  void CarHit(int damage = 1){
    VehicleDurability -= damage;
    UpdateDurabilityUI();
    // Durability can go below 0; only the first drop to 0 or below while alive switches to DEAD
    // and opens the revive panel, and later hits just lower it further.
    if (VehicleDurability <= 0) {
      Manager.SetBackPressable = false;
      if (!currentState.Equals(CARSTATE.DEAD)) {
        currentState = CARSTATE.DEAD;
        FindObjectOfType<ReviveManager>().TogglePanel(true,true);
      }

    }


  }

  void UpdateDurabilityUI(){
    var ColorCache = VehicleDurabilityIndicator.color;
    VehicleDurabilityIndicator.fillAmount = VehicleDurability*0.0089f;
    // Below 10% of the maximum the flashing starts once; the flag prevents repeats and is cleared
    // when durability recovers.
    if (VehicleDurability < 0.1f*MaxVehicleDurability) {
      if (low_durability) {
      }else{
          low_durability = true;
          StartCoroutine(DurabilityFlashingRoutine());
      }
    }else{
      low_durability = false;
    }

    // Color from the ratio d = durability / (max / 2): with max 100, full health (d 2) gives r 0,
    // g 1, b 1; half (d 1) gives yellow r 1, g 1, b 0; and 20 (d 0.4) gives r 1, g 0.4, b 0.
    ColorCache.r = Mathf.Clamp(2f-(VehicleDurability/(MaxVehicleDurability*0.5f)),0f,1f);
    ColorCache.g = Mathf.Clamp(VehicleDurability/(MaxVehicleDurability*0.5f),0f,1f);
    ColorCache.b = Mathf.Clamp((VehicleDurability/(MaxVehicleDurability*0.5f))-1f,0f,1f);
    VehicleDurabilityIndicator.color = ColorCache;
    // The text is clamped to 0..max even when the value has gone negative.
    VehicleDurabilityText.text = Mathf.Clamp(VehicleDurability,0,MaxVehicleDurability).ToString();
  }


  IEnumerator DurabilityFlashingRoutine(){
    bool down = true;
    while (low_durability) {
      var ColorCache = VehicleDurabilityIndicator.color;
      // Alpha bounces between about 0 and 1 in 0.1 steps, one step per frame, for as long as
      // low_durability stays set.
      if (down) {
        ColorCache.a -= 0.1f;
        if (ColorCache.a < 0) {
          down = false;
        }
      }else{
        ColorCache.a += 0.1f;
        if (ColorCache.a > 1) {
          down = true;
        }
      }
      print(ColorCache.a);
      VehicleDurabilityIndicator.color = ColorCache;
      yield return null;
    }
  }

  IEnumerator CommenceVibrationWithDelay(int millisecond){
    // Vibrates at once; the one-second wait only holds the vibrated flag so OnCollisionStay won't
    // trigger again.
    vibrated = true;
    Manager.Vibrate((long)millisecond);
    yield return waitOneSec;
    vibrated = false;
  }

  IEnumerator OnWallStrike(Vector3 contactpoint,Quaternion rotation){
    EngineSFXManagerShard.Impact("Wall");
    // Parented to the car so the effect moves with it; destroyed after one second.
    var wallstrike = Instantiate(WallstrikeEffect,contactpoint,rotation,AttachedRigidbody.transform);
    yield return waitOneSec;
    Destroy(wallstrike);
  }

  IEnumerator OnRevive(){
    // The UI is refreshed from the current durability, which this coroutine doesn't change.
    UpdateDurabilityUI();
    transform.rotation = reviveRotation;
    // Back to the last ReviveBox checkpoint, or the origin if none was reached yet.
    transform.position = revivePosition;
    AttachedRigidbody.isKinematic = true;
    AttachedRigidbody.isKinematic = false;
    RevivePanel.TogglePanel(false,true);
    Manager.SetBackPressable = true;

    // Ten toggles 0.1 s of real time apart: the first hides the meshes and the tenth shows them
    // again, so the car ends visible.
    float timeout = Time.realtimeSinceStartup + 0.1f;
    int flashcount = 10;
    var flashin = false;

    while (flashcount > 0) {
      if (Time.realtimeSinceStartup < timeout) {
        yield return null;
        continue;
      }
      timeout = Time.realtimeSinceStartup + 0.1f;
      flashcount--;
      foreach (var renderer in CurrentVehicle.GetComponentsInChildren<MeshRenderer>()) {
        renderer.enabled = flashin;
      }
      // Each MeshRenderer flashes the opposite way it was last
      flashin = !flashin;
    }

    // Control returns only after the flashing; the stuck check is restarted because its loop ended
    // when the car went DEAD.
    currentState = CruiseControlToggle ?CARSTATE.CRUISING : CARSTATE.ACCELERATING;
    StartCoroutine(EvaluatePlayerStuck());
  }

  void InitializeVehicle(){

    // On first launch a default vehicle and color are stored, so the lookup below finds a value.
    if (string.IsNullOrEmpty(ObscuredPrefs.GetString("VEHICLESELECTION"))) {
      ObscuredPrefs.SetString("VEHICLESELECTION",VehicleType.LAMBORGHINI.ToString());
      ObscuredPrefs.SetString("COLORSELECTION",VehicleColor.CHOICE_ONE.ToString());
      ObscuredPrefs.Save();
    }

    foreach (var vehicle_element in VehicleList) {
      // The stored name is parsed into VehicleType, which throws if it isn't a valid name; the
      // first list entry of that type wins, and with no match CurrentVehicle keeps its inspector
      // value.
      if (vehicle_element.GetVehicleType().Equals(System.Enum.Parse(typeof(VehicleType),ObscuredPrefs.GetString("VEHICLESELECTION")))) {
      CurrentVehicle = vehicle_element;
      break;
    }
    }
    BoostEffect = CurrentVehicle.GetBoostEffects();
    // Durability carried from the last level, or the maximum when none is stored; it is written
    // back so the key exists.
    VehicleDurability = ObscuredPrefs.GetInt("VEHICLEDURABILITY",MaxVehicleDurability);
    ObscuredPrefs.SetInt("VEHICLEDURABILITY",VehicleDurability);
    ObscuredPrefs.Save();
    UpdateDurabilityUI();
    CurrentVehicle.Activate();
    LevelManagerShard.SpawnClone(CurrentVehicle.GetObject);
  }


  void OnEndOfTrack(){
    // hasAccess is never changed in this method, so the first branch depends only on the
    // subscription status being "A".
    bool hasAccess = true;

    DrivingUI.SetActive(false);

    // Saves the remaining durability so the next level starts with it.
    ObscuredPrefs.SetInt("VEHICLEDURABILITY",VehicleDurability);
    ObscuredPrefs.Save();
    Manager.SetBackPressable = false;
    currentState = CARSTATE.DEAD;
    ScoreManagerReference.DisplayFinalScore();
    if (ObscuredPrefs.GetString("SUBSCRIPTIONSTATUS","N").Equals("A") || !hasAccess) {

      if (LevelManagerShard.IsLastLevel) {
        GameOverManagerShard.TriggerComplete();
      }
      GameOverManagerShard.Endgame();
      AttachedRigidbody.isKinematic = true;
    }
    else
    {
      // Without that status, reaching the track end on level 4 or higher shows the max-level
      // message and marks the final stage.
      if (ObscuredPrefs.GetInt("CURRENTLEVEL",1) >= 4) {
        Manager.ToggleMessage(true,LocalizationManager.GetLocalizedValue("game_over","Game Over"),LocalizationManager.GetLocalizedValue("max_level","Max level reached.\nJoin Tournament for more levels."));
        GameOverManagerShard.TriggerComplete();
        GameOverManagerShard.FinalStage(true);
      }
      GameOverManagerShard.Endgame();
      AttachedRigidbody.isKinematic = true;
    }
    LevelManagerShard.ActivateInfinitePiece();
  }

  public void PrematureEnd(){
    Manager.SetBackPressable = false;
    currentState = CARSTATE.DEAD;
    ScoreManagerReference.PrematureEnding();
    GameOverManagerShard.PrematureEndgame();
    // The higher drag slows the coasting car, and it stays because EvaluateGroundCollision, which
    // resets drag, runs only while alive.
    AttachedRigidbody.drag = 2.5f;
  }

  public void DoThrottle(){
    // DoThrottle, DoBrake and DoCruise ignore calls while DEAD, so button input can't bring the
    // car back.
    if(!currentState.Equals(CARSTATE.DEAD)){

    currentState = CARSTATE.ACCELERATING;
    EngineSFXManagerShard.Drive();
    CurrentVehicle.SetBrakes(false);

    }
  }

  public void DoBrake(bool brake){
    if(!currentState.Equals(CARSTATE.DEAD)){

    // Pressing screeches only above speed 20; releasing only stops the screech, and the state
    // stays BRAKING until DoThrottle or DoCruise is called.
    if (brake) {

    currentState = CARSTATE.BRAKING;
    if (AttachedRigidbody.velocity.magnitude > 20f) {
      EngineSFXManagerShard.Screech(brake);
    }
    CurrentVehicle.SetBrakes(brake);

    }else{
      EngineSFXManagerShard.Screech(brake);
    }

    }
  }

  public void DoCruise(){

    if(!currentState.Equals(CARSTATE.DEAD)){

    currentState = CARSTATE.CRUISING;
    CurrentVehicle.SetBrakes(false);

    }
  }

  public void DoRevive(){
    StartCoroutine(OnRevive());
  }

  public void DoBoost(float boost){

    // With fuel, a boost of 0.5 and a BoostPower of 2 give a multiplier of 2; with an empty tank
    // any request acts like 0.
    if (BoostFuelGaugeRemainder > 0) {

    if(boost != 0){
      ToggleBoostTrail(true);
      BoostMultiplier = 1+boost*BoostPower;
      CameraControllerShard.ToggleBoost(true);
      BoostParticles.Play();
    }else{
      ToggleBoostTrail(false);
      BoostMultiplier = 1f;
      CameraControllerShard.ToggleBoost(false);
      BoostParticles.Stop();
      BoostParticles.Clear();
    }

    }else{
      ToggleBoostTrail(false);
      BoostMultiplier = 1f;
      CameraControllerShard.ToggleBoost(false);
      BoostParticles.Stop();
      BoostParticles.Clear();
    }
  }

  void ToggleBoostTrail(bool toggle){
    if (toggle) {
      foreach (var effect in BoostEffect) {
        effect.Play();
        effect.GetComponent<LensFlare>().enabled= true;
      }
    }else{
      foreach (var effect in BoostEffect) {
        effect.Stop();
        effect.GetComponent<LensFlare>().enabled= false;
      }
    }

  }

  void Update(){

    if (currentState != CARSTATE.DEAD) {

      Steer();
      // On level 4, falling below y -30 counts as a death and starts a revive.
      if (ObscuredPrefs.GetInt("CURRENTLEVEL",1).Equals(4)) {
        if (transform.position.y < -30f) {
          currentState = CARSTATE.DEAD;
          DoRevive();
        }
      }
    }


    // The X key forces a revive in any state.
    if (Input.GetKeyDown(KeyCode.X)) {
        currentState = CARSTATE.DEAD;
        DoRevive();
    }

    // Needle angle is 23 degrees at rest and 225 degrees less at speed 40 or more, so speed 20
    // gives -89.5.
    accelerometerAngle.z = 23f-Mathf.Clamp((AttachedRigidbody.velocity.magnitude/40f)* 225f,0f,225f);
    Accelerometer.localEulerAngles = accelerometerAngle;
    AccelerometerText.text = (AttachedRigidbody.velocity.magnitude*5f).ToString("0.0");
    // Fill maps fuel so empty shows 0.02 and full 0.98; at 50 it is 0.5 + 0 = 0.5.
    BoostFuelGaugeIndicator.fillAmount = Mathf.Clamp(BoostFuelGaugeRemainder/100f,0f,1f)+((1f-(BoostFuelGaugeRemainder/100f)*2f)*0.02f);

    // "straight" is off while braking, on while accelerating and unchanged otherwise; playback
    // speed is speed over 40.
    foreach (var anim in WheelAnimatorList) {
      if (currentState.Equals(CARSTATE.BRAKING)) {
        anim.SetBool("straight",false);
      }else if (currentState.Equals(CARSTATE.ACCELERATING)) {
        anim.SetBool("straight",true);
      }
      anim.speed = AttachedRigidbody.velocity.magnitude/40f;
    }

  }

  void FixedUpdate(){

    EngineSFXManagerShard.UpdateEngineSFX(Mathf.Clamp(AttachedRigidbody.velocity.magnitude,0f,40f)/40f);

    if (currentState != CARSTATE.DEAD) {

    EvaluateGroundCollision();

    // A dot with world down above -0.25 means the car is tilted more than about 75 degrees from
    // upright; together with a speed of 1 or less it counts as a crash.
    if (Vector3.Dot(transform.up,Vector3.down) > -0.25f) {
      if (AttachedRigidbody.velocity.magnitude <= 1f) {
        OnCarCrash();
      }
    }

    // Caps speed at MaxSpeed × SpeedMultiplier while keeping direction.
    if (AttachedRigidbody.velocity.magnitude > MaxSpeed*SpeedMultiplier ) {
      AttachedRigidbody.velocity = AttachedRigidbody.velocity.normalized * MaxSpeed * SpeedMultiplier;
    }

    }

    // The state blocks below run even when DEAD, which is how a dead car gets braked.
    if (currentState == CARSTATE.ACCELERATING) {
      if (BoostFuelGaugeRemainder > 0f) {
        // Burn per physics step is 0.1 × (multiplier - 1): a multiplier of 2 burns 0.1, so 50 fuel
        // lasts 500 steps, and no boost burns nothing.
        BoostFuelGaugeRemainder -= 0.1f*(BoostMultiplier-1);
        if (BoostMultiplier > 1f) {
          EngineSFXManagerShard.Boost();
        }else{
          EngineSFXManagerShard.Drive();
        }
      }else{
        // An empty tank is clamped to 0 and boost is forced off.
        BoostFuelGaugeRemainder = 0f;
        DoBoost(0);
        EngineSFXManagerShard.Drive();
      }

      foreach (var driveWheel in DriveWheels) {
        driveWheel.brakeTorque = 0f;
      
        driveWheel.motorTorque = TorqueValue * BoostMultiplier * AccelerationMultiplier;
      }
      // Drift effects need a speed above 20 and the first steer wheel past 75% of MaxSteerAngle.
      if (AttachedRigidbody.velocity.magnitude > 20f && Mathf.Abs(SteerWheels[0].steerAngle)>MaxSteerAngle*0.75f) {
          EngineSFXManagerShard.ScreechDrift(true);
          foreach (var smoke in SmokeSpawners) {
            smoke.Emit();
          }
      }else{
          EngineSFXManagerShard.ScreechDrift(false);
      }

    }

    else if(currentState == CARSTATE.BRAKING){
        DoBoost(0);

        foreach (var driveWheel in DriveWheels) {
    
          // Braking drives the wheels backward; above speed 5 brake torque opposes them, and below
          // 5 it is released so the car can reverse.
          driveWheel.motorTorque = -TorqueValue;
          if (AttachedRigidbody.velocity.magnitude > 5f) {
    
          driveWheel.brakeTorque = TorqueValue;
          }
          else
          {
            driveWheel.brakeTorque = 0f;
          }
        
          if (AttachedRigidbody.velocity.magnitude < 10f) {
      
            EngineSFXManagerShard.Reverse();
          }
        
        }


    }

    else if(currentState == CARSTATE.CRUISING){

        DoBoost(0);
      if (CruiseControlToggle) {

        
        foreach (var driveWheel in DriveWheels) {
    
            // Motor torque halves on every physics step while cruising, so 400 becomes 200 then
            // 100, with a constant brake torque of 150 on top.
            driveWheel.motorTorque *= 0.5f;
            driveWheel.brakeTorque = 150f;
        
        }

        if (Mathf.Clamp(AttachedRigidbody.velocity.magnitude, 0f,40f) > 2f) {
          EngineSFXManagerShard.Drive();
        }else{
          EngineSFXManagerShard.Idle();
        }

      }else{
        // Without cruise control, cruising turns straight back into accelerating.
        DoThrottle();
      }
    }

    else if (currentState == CARSTATE.DEAD) {

        DoBoost(0);

        foreach (var driveWheel in DriveWheels) {
    
            driveWheel.motorTorque = 0f;
            driveWheel.brakeTorque = TorqueValue;
        
        }

    }

  }

  void OnTriggerEnter(Collider collider){
    switch (collider.tag) {
      case "ReviveBox":
      {
        // Checkpoints are taken only while alive, and the section holding the box is passed to
        // LevelManagerShard.RubberbandAI.
        if(!currentState.Equals(CARSTATE.DEAD)){
          revivePosition = collider.transform.position;
          reviveRotation = collider.transform.rotation;
          LevelManagerShard.RubberbandAI = collider.GetComponentInParent<TrackSection>();
        }
        break;
      }
      case "WinBox":
      {
          // OnEndOfTrack sets DEAD, so the win box can fire only once.
          if (!currentState.Equals(CARSTATE.DEAD)) {

            OnEndOfTrack();
            FindObjectOfType<Griefer>().Stop();
          }
        break;
      }
      case "Point":
      {
        ObscuredPrefs.SetInt("STARCOLLECTION",ObscuredPrefs.GetInt("STARCOLLECTION",0)+1);
        collider.gameObject.SetActive(false);
        ScoreManagerReference.IncrementPoint();
        EngineSFXManagerShard.Point();
        break;
      }
      case "Refuel":
      {
        ObscuredPrefs.SetInt("BOOSTCOLLECTED",ObscuredPrefs.GetInt("BOOSTCOLLECTED",0)+1);
        ObscuredPrefs.Save();
        // The amount comes from the Refuel component on the pickup's parent, capped at 100: 80
        // plus 30 gives 100.
        BoostFuelGaugeRemainder = Mathf.Clamp(BoostFuelGaugeRemainder+collider.transform.parent.GetComponent<Refuel>().Fuel,0,100f);
        collider.transform.parent.gameObject.SetActive(false);
        Manager.PlaySFX(SFX.NITROCOLLECT);
        break;
      }
      case "RepairKit":
      {
        // The cap is the maximum, so a repair never goes past full.
        VehicleDurability =  Mathf.Clamp(VehicleDurability+20,0,MaxVehicleDurability);
        UpdateDurabilityUI();
        collider.transform.parent.gameObject.SetActive(false);
        Manager.PlaySFX(SFX.HEALTHCOLLECT);
        break; 
      }
    }

    if (AutoRacer) {
      // Touching the marker advances it; once the index passes the last waypoint the marker stays
      // put, and the next AutoRacerRoutine pass stops the car.
      if (collider.gameObject == AutoRacerWaypoint) {
            print("TICKED!");
            AutoRacerCurrentWaypointIndex++;
            if (AutoRacerCurrentWaypointIndex < WaypointReferenceList.Count) {
            AutoRacerWaypoint.transform.position = WaypointReferenceList[AutoRacerCurrentWaypointIndex].transform.position;
            AutoRacerWaypoint.transform.rotation = WaypointReferenceList[AutoRacerCurrentWaypointIndex].transform.rotation;
            }
      }
    }
  }

  void OnCarCrash(){

    Manager.SetBackPressable = false;

    // Only the first crash while alive schedules a revive, one second later.
    if(!currentState.Equals(CARSTATE.DEAD)){

      currentState = CARSTATE.DEAD;
      Invoke("DoRevive",1f);

    }

  }

  void Steer(){

    // The AutoRacer routine sets the angle itself; only tilt steering computes it here.
    if (!AutoRacer) {

    // Tilt is clamped to ±0.5 and doubled, so half tilt is full lock: a tilt of 0.25 with
    // MaxSteerAngle 30 and multipliers of 1 gives 15 degrees, and an oil slick raises that by up
    // to 1.5×.
    TargetSteerAngle = Mathf.Clamp(Input.acceleration.x,-0.5f,0.5f)*2f*MaxSteerAngle*HandlingMultiplier*Mathf.Clamp(OilSlickMultiplier,1f,1.5f);

    foreach (var item in TiltSensitivityThresholdTable) {
      // Table bands test the tilt clamped to ±1, not ±0.5; with a row of TiltValue 0.1 and
      // Multiplier 0.5, a tilt of 0.05 halves the angle.
      if (Mathf.Abs(Mathf.Clamp(Input.acceleration.x,-1f,1f)) < item.TiltValue) {
        TargetSteerAngle = TargetSteerAngle*item.Multiplier;
        break;
      }
    }

    }

    DebugText.text = TargetSteerAngle.ToString();

    foreach (var steerWheel in SteerWheels) {

      steerWheel.steerAngle = TargetSteerAngle;
    }
    // The camera gets the angle as a fraction of MaxSteerAngle.
    CameraControllerReference.SetTurnOffset(TargetSteerAngle/MaxSteerAngle);
  }

  void EvaluateGroundCollision(){
    // Drag resets to 0.1 each step and each grounded wheel's surface overrides it, so on mixed
    // surfaces the last wheel in the list decides.
    AttachedRigidbody.drag = 0.1f;
    foreach (var wheel in Wheels) {

      if (wheel.GetGroundHit(out wheelHit)) {
        switch (wheelHit.collider.tag) {
          case "OutOfBounds":
          OnCarCrash();
          break;

          case "Ground":
          AttachedRigidbody.drag = 0.25f;
          break;
          case "Billboard":
          AttachedRigidbody.drag = 2.5f;
          break;

          default:

          break;
        }
      }
    }
    // When nothing lies within 0.5 below the car's origin, the inertia tensor is reset to its
    // automatically computed value.
    if (!Physics.Raycast(transform.position,-Vector3.up,0.5f)) {
      AttachedRigidbody.ResetInertiaTensor();
    }
  }

  IEnumerator TerrainColliderDisabler(TerrainCollider terrain_collider){
    // Acts only on an enabled collider, so repeated hits within the second don't stack.
    if (terrain_collider.enabled) {
      terrain_collider.enabled = false;
      yield return waitOneSec;
      terrain_collider.enabled = true;
    }
  }

  IEnumerator EvaluatePlayerStuck(){
    while (currentState != CARSTATE.DEAD) {
      // Checks once per second: a move that rounds to 0 at six decimals, with first drive wheel
      // torque above 0 at two decimals, counts as stuck, and three such checks in a row crash the
      // car. The loop ends on DEAD and OnRevive restarts it.
      if (float.Parse(Vector3.Distance(transform.position,previousCheckLocation).ToString("F6")) <= 0f) {
        if(float.Parse(DriveWheels[0].motorTorque.ToString("F2"))>0f){
          StuckCheckCounter++;
          if (StuckCheckCounter > 2) {
            StuckCheckCounter = 0;
              OnCarCrash();
          }
        }else{
          StuckCheckCounter = 0;
        }
      }else{
        StuckCheckCounter = 0;
      }
      previousCheckLocation = transform.position;

      yield return waitOneSec;
    }
  }
}
}
