// The host's builder for the "Game" scene, the race (see Scenes.cs).
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LANRAREX.UI;
using LANRAREX.Unity;
using Melrevex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Prefabs: active templates under one hidden holder, so only their clones wake.</summary>
        static GameObject prefabs;

        /// <summary>"Game": the race: level, track, AI cars, the player's car, its buttons and gauges, timer and menus.</summary>
        static void Game()
        {
            // This must run before the first Prefab call below, because every template is parented
            // under this holder and Prefab throws while it is null.
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            GameObject canvas = Build.Root("GameCanvas");
            GameObject driving = Build.Child(canvas, "DrivingUI");
            Text time = Legacy(driving, "Time");
            Text points = Legacy(driving, "Points");
            Text speed = Legacy(driving, "Speed", "0.0");
            Text steer = Legacy(driving, "Steer");
            Transform needle = Build.Child(driving, "Needle").transform;
            Image fuel = Build.Add<Image>(driving, "FuelGauge");
            Image durability = Build.Add<Image>(driving, "DurabilityGauge");
            TextMeshProUGUI durabilityText = Build.Label(driving, "Durability");
            GameObject oil = Build.Child(driving, "OilSlick", false);
            Text oilText = Legacy(oil, "OilSlickSeconds");
            GameObject wrongWay = Build.Child(driving, "WrongWay", false);
            Legacy(wrongWay, "WrongWayText", "Wrong way!");
            GameObject finalSeconds = Build.Child(canvas, "FinalSeconds", false);
            // Build.Set and Build.Get take member names as plain strings, so the compiler does not
            // check them. They must match the target component's members exactly as spelled there.
            Build.Set(finalSeconds.AddComponent<FinalSecondsCountdown>(), "CountdownText", Build.Label(finalSeconds, "FinalSecondsText"));
            GameObject countdownObject = Build.Child(canvas, "StartCountdown", false);
            StartCountdown countdown = countdownObject.AddComponent<StartCountdown>();
            Build.Set(countdown, "LevelText", Legacy(countdownObject, "LevelText"));

            GameObject levelObject = Build.Root("LevelManager");
            LevelManager levels = levelObject.AddComponent<LevelManager>();
            SceneController scenes = Build.Root("SceneController").AddComponent<SceneController>();
            GameOverManager gameOver = Build.Root("GameOverManager").AddComponent<GameOverManager>();
            GameObject endPanel = Build.Child(canvas, "EndPanel", false);
            Build.Set(gameOver, "EndPanel", endPanel);
            // The name is fully qualified because, inside Scenes, a bare "Game" means this method
            // rather than the LANRAREX.Unity.Game name.
            Build.Button(endPanel, "Share", () => LANRAREX.Unity.Game.Manager.ToggleShareReward(true), "Share");
            // This is built before the car, the score manager and the buttons below, which all
            // take this instance. Revive also creates the "ReviveMain" child that the cancel
            // button further down finds by name.
            ReviveManager revive = Revive(canvas);
            ScoreManager score = Build.Root("ScoreManager").AddComponent<ScoreManager>();
            // GameOver fills the score manager's result fields, so the score manager has to exist
            // before this call.
            GameOver(canvas, endPanel, gameOver, score, scenes, levels);
            TrackManager track = Build.Root("TrackManager").AddComponent<TrackManager>();
            TrackObjectsManager trackObjects = Build.Root("TrackObjectsManager").AddComponent<TrackObjectsManager>();
            EnvironmentGenerator environment = Build.Root("EnvironmentGenerator").AddComponent<EnvironmentGenerator>();
            environment.TerrainHolder = Build.Child(environment.gameObject, "TerrainHolder");
            environment.EnvironmentalObject = Prefab("TreeBillboard");
            AIManager ai = Build.Root("AIManager").AddComponent<AIManager>();

            // The player's car; the camera rides on it with the trigger that hazards look for.
            GameObject car = Build.Root("Car");
            car.tag = "Player";
            Rigidbody body = car.AddComponent<Rigidbody>();
            car.AddComponent<BoxCollider>();
            VehicleController vehicle = car.AddComponent<VehicleController>();
            EngineSFXManager engine = EngineSounds(car);
            GameObject forward = Build.Child(car, "Forward");
            // This point sits three units ahead of the car. The camera looks at it, the wrong-way
            // check raycasts along it, and the shadow and vehicle take it as their forward
            // reference.
            forward.transform.localPosition = Vector3.forward * 3;
            GameObject cameraObject = Build.Child(car, "MainCamera");
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<BoxCollider>().isTrigger = true;
            CameraController cameraController = cameraObject.AddComponent<CameraController>();
            cameraController.target = Build.Child(car, "CameraTarget").transform;
            cameraController.looktarget = forward.transform;
            Build.Set(cameraController, "PerformanceCamera", Build.Add<Camera>(cameraObject, "PerformanceCamera").gameObject);
            Build.Set(cameraController, "QualityCamera", Build.Add<Camera>(cameraObject, "QualityCamera", false).gameObject);
            DirectionAnalyser direction = car.AddComponent<DirectionAnalyser>();
            Build.Set(direction, "WrongWayUIObject", wrongWay);
            Build.Set(direction, "RaycastDirection", forward.transform);
            Build.Set(direction, "TimeSpan", 1f);
            Build.Set(direction, "RaycastRange", 20f);
            Shadow shadow = car.AddComponent<Shadow>();
            SpriteRenderer shadowSprite = Build.Add<SpriteRenderer>(car, "Shadow");
            Build.Set(shadow, "ShadowTransform", shadowSprite.transform);
            Build.Set(shadow, "ShadowRenderer", shadowSprite);
            Build.Set(shadow, "Forward", forward.transform);
            Build.Set(shadow, "ShadowRange", 5f);

            // The controller's list is filled by adding to the list Build.Get returns, so that
            // list must already exist. It gets one element per VehicleType value, in the enum's
            // declared order.
            List<VehicleElement> cars = (List<VehicleElement>)Build.Get(vehicle, "VehicleList");
            foreach (VehicleType type in System.Enum.GetValues(typeof(VehicleType)))
                cars.Add(Vehicle(car, type));
            ParticleSystem bang = Build.Add<ParticleSystem>(car, "BangEffect");
            Build.Set(vehicle, "ToonTextBangEffect", bang);
            Build.Set(vehicle, "BoostParticles", Build.Add<ParticleSystem>(car, "BoostParticles"));
            Build.Set(vehicle, "WallstrikeEffect", Prefab("WallStrike"));
            Build.Set(vehicle, "OilSlickEffect", oil);
            Build.Set(vehicle, "OilSlickDurationText", oilText);
            // Both fields get the same camera controller.
            Build.Set(vehicle, "CameraControllerShard", cameraController);
            Build.Set(vehicle, "CameraControllerReference", cameraController);
            Build.Set(vehicle, "GameOverManagerShard", gameOver);
            Build.Set(vehicle, "RevivePanel", revive);
            Build.Set(vehicle, "LevelManagerShard", levels);
            Build.Set(vehicle, "DrivingUI", driving);
            Build.Set(vehicle, "AttachedRigidbody", body);
            Build.Set(vehicle, "Forward", forward.transform);
            Build.Set(vehicle, "Accelerometer", needle);
            Build.Set(vehicle, "BoostFuelGaugeIndicator", fuel);
            Build.Set(vehicle, "VehicleDurabilityIndicator", durability);
            Build.Set(vehicle, "VehicleDurabilityText", durabilityText);
            Build.Set(vehicle, "AccelerometerText", speed);
            Build.Set(vehicle, "DebugText", steer);
            Build.Set(vehicle, "ScoreManagerReference", score);
            Build.Set(vehicle, "EngineSFXManagerShard", engine);
            // Each value is cast, so the Obscured type is passed rather than a plain number.
            Build.Set(vehicle, "CruiseControlToggle", (ObscuredBool)true);
            Build.Set(vehicle, "MaxSteerAngle", (ObscuredFloat)30f);
            Build.Set(vehicle, "TorqueValue", (ObscuredFloat)1500f);
            Build.Set(vehicle, "BrakeTorque", (ObscuredFloat)3000f);
            Build.Set(vehicle, "MaxSpeed", (ObscuredFloat)40f);
            Build.Set(vehicle, "BoostPower", (ObscuredFloat)0.5f);
            Build.Set(vehicle, "OilSlickMultiplierValue", (ObscuredFloat)1.5f);
            Build.Set(vehicle, "OilSlickDuration", (ObscuredInt)5);
            Build.Set(vehicle, "MaxVehicleDurability", (ObscuredInt)100);
            Build.Set(vehicle, "TiltSensitivityThresholdTable", new List<TiltSensitivityThreshold>
            {
                new TiltSensitivityThreshold { TiltValue = 0.05f, Multiplier = 0f },
                new TiltSensitivityThreshold { TiltValue = 0.2f, Multiplier = 0.5f }
            });

            // The three buttons reference each other, so the links are set only after all three
            // exist. Throttle and brake point at each other, and boost points at brake.
            ThrottleButtonOverride throttle = Drive<ThrottleButtonOverride>(driving, "ThrottleButton", vehicle);
            BrakeButtonOverride brake = Drive<BrakeButtonOverride>(driving, "BrakeButton", vehicle);
            BoostButtonOverride boost = Drive<BoostButtonOverride>(driving, "BoostButton", vehicle);
            throttle.brakeButton = brake;
            throttle.Sensitivity = 100f;
            brake.throttleButton = throttle;
            boost.brakeButton = brake;
            Build.Set(boost, "EngineSFXManagerShard", engine);

            GameObject griefer = Build.Root("Griefer");
            griefer.AddComponent<Rigidbody>();
            Griefer chaser = griefer.AddComponent<Griefer>();
            // The griefer starts 10 units back along the negative Z axis.
            griefer.transform.position = Vector3.back * 10;
            Build.Set(chaser, "PlayerVehicle", body);
            Build.Set(chaser, "Target", car.transform);
            Build.Set(chaser, "Left", Build.Child(griefer, "Left").transform);
            Build.Set(chaser, "Right", Build.Child(griefer, "Right").transform);
            Build.Set(chaser, "DriveWheels", new List<WheelCollider> { Build.Add<WheelCollider>(griefer, "DriveWheel") });
            Build.Set(chaser, "SteerWheels", new List<WheelCollider> { Build.Add<WheelCollider>(griefer, "SteerWheel") });

            // Score, countdown, track, AI and level wiring.
            score.vehicle = vehicle;
            score.TimeIndicator = time;
            score.PointIndicator = points;
            Build.Set(score, "RevivePanel", revive);
            Build.Set(score, "FinalSecondsCountdownObject", finalSeconds);
            Build.Set(countdown, "VehicleControllerShard", vehicle);
            track.TrackObjectsManagerReference = trackObjects;
            track.ScoreManagerReference = score;
            track.StartCountdownReference = countdown;
            track.EnvironmentGeneratorReference = environment;
            // The AI manager gets the inactive template from AICar, not a live car. AI cars spawn
            // 4 units ahead along Z.
            ai.AIPlayerCarPrefab = AICar();
            ai.StartSpawnPoint = Vector3.forward * 4;
            // The three drivers step up in difficulty: max speed 30, 35, 40, torque 1000, 1200,
            // 1500, and reaction time 0.8, 0.5, 0.2. The aggressive driver matches the player's
            // MaxSpeed of 40 and TorqueValue of 1500.
            ai.AIPlayers.Add(new AIPlayer { personality = Personality.CAUTIOUS, materialtint = new Color(0, 1, 0, 1), maxspeed = 30f, steercorrectionfrequency = 0.2f, steercorrectiontolerance = 1f, waypointinaccuracy = 2f, torquevalue = 1000f, reactiontime = 0.8f });
            ai.AIPlayers.Add(new AIPlayer { personality = Personality.STEADY, materialtint = new Color(1, 1, 0, 1), maxspeed = 35f, steercorrectionfrequency = 0.1f, steercorrectiontolerance = 0.5f, waypointinaccuracy = 1f, torquevalue = 1200f, reactiontime = 0.5f });
            ai.AIPlayers.Add(new AIPlayer { personality = Personality.AGGRESSIVE, materialtint = Color.red, maxspeed = 40f, steercorrectionfrequency = 0.05f, steercorrectiontolerance = 0.25f, waypointinaccuracy = 0.5f, torquevalue = 1500f, reactiontime = 0.2f });

            levels.TrackManagerReference = track;
            levels.EnvironmentGeneratorReference = environment;
            levels.AIManagerReference = ai;
            levels.ScoreManagerReference = score;
            Build.Set(levels, "GameOverManagerShard", gameOver);
            Build.Set(levels, "EndCamera", Build.Add<Camera>(levelObject, "EndCamera", false).gameObject);
            Build.Set(levels, "EndSceneSpawnPoint", Build.Child(levelObject, "EndSceneSpawnPoint").transform);
            GameObject pause = InGameMenu(canvas, levels, scenes);
            Build.Set(levels, "InGameMenuObject", pause);
            // Like Resume, this unpauses before acting, and then ends the race early.
            Build.Button(pause, "EndRace", () =>
            {
                scenes.DoPause(false);
                vehicle.PrematureEnd();
            }, "End race");
            ((UnityEngine.Events.UnityEvent)Build.Get(revive, "SuccessfulRevive")).AddListener(vehicle.DoRevive);
            ((UnityEngine.Events.UnityEvent)Build.Get(revive, "CancelledRevive")).AddListener(vehicle.PrematureEnd);
            // Find looks the child up by name. If "ReviveMain" is renamed in Revive, Find returns
            // null and this line throws.
            Build.Button(revive.gameObject.transform.Find("ReviveMain").gameObject, "ReviveCancel", () =>
            {
                revive.TogglePanelOff();
                vehicle.PrematureEnd();
            }, "Cancel");
            // All four levels share one set of track pieces. Each Level call still builds its own
            // tunnels, terrain and tree templates.
            LevelledTrackSections pieces = Sections();
            // Levels 1 to 4 give 60, 75, 90 and 100 seconds for 6, 8, 10 and 12 sections. Level 1
            // has two AI drivers and the later levels three each, and a personality may repeat.
            levels.LevelAssetsList.Add(Level(levelObject, pieces, 1, 60, 6, Personality.CAUTIOUS, Personality.STEADY));
            levels.LevelAssetsList.Add(Level(levelObject, pieces, 2, 75, 8, Personality.CAUTIOUS, Personality.STEADY, Personality.AGGRESSIVE));
            levels.LevelAssetsList.Add(Level(levelObject, pieces, 3, 90, 10, Personality.STEADY, Personality.AGGRESSIVE, Personality.AGGRESSIVE));
            levels.LevelAssetsList.Add(Level(levelObject, pieces, 4, 100, 12, Personality.AGGRESSIVE, Personality.AGGRESSIVE, Personality.AGGRESSIVE));
            // This runs last, after every object and reference above is in place.
            Build.Activate();
        }

        /// <summary>
        /// A label starts empty unless a text is given.
        /// </summary>
        static Text Legacy(GameObject parent, string name, string text = "")
        {
            Text label = Build.Add<Text>(parent, name);
            label.text = text;
            return label;
        }

        /// <summary>
        /// Passing false for worldPositionStays keeps the template's identity local transform under
        /// the holder. The holder must already have been created by Game.
        /// </summary>
        static GameObject Prefab(string name)
        {
            GameObject template = new GameObject(name);
            template.transform.SetParent(prefabs.transform, false);
            return template;
        }

        /// <summary>
        /// The tag must exist in the project's tag list, or Unity throws when it is assigned. With
        /// trigger false the box is solid, as used for walls, ground and the out-of-bounds box.
        /// </summary>
        static GameObject Trigger(GameObject parent, string name, string tag, bool trigger = true)
        {
            GameObject box = Build.Child(parent, name);
            box.tag = tag;
            box.AddComponent<BoxCollider>().isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// The button component sits on the same object as its Image. It gets two blank sprites
        /// named after the button, for example "ThrottleButtonUp" and "ThrottleButtonDown".
        /// </summary>
        static T Drive<T>(GameObject parent, string name, VehicleController vehicle) where T : MonoBehaviour
        {
            Image image = Build.Add<Image>(parent, name);
            T button = image.gameObject.AddComponent<T>();
            Build.Set(button, "vehicle", vehicle);
            Build.Set(button, "ButtonImage", image);
            Build.Set(button, "Unpressed", Build.Blank<Sprite>(name + "Up"));
            Build.Set(button, "Presed", Build.Blank<Sprite>(name + "Down"));
            return button;
        }

        /// <summary>
        /// This is called for the player car and again for the AI prefab, so each gets its own
        /// manager, filter and sources. Each AudioSource is named after the field it fills.
        /// </summary>
        static EngineSFXManager EngineSounds(GameObject car)
        {
            EngineSFXManager engine = Build.Add<EngineSFXManager>(car, "EngineSFX");
            Build.Set(engine, "EngineLowPassFilter", engine.gameObject.AddComponent<AudioLowPassFilter>());
            Build.Set(engine, "TransmissionCount", 5);
            foreach (string clip in new[] { "BrakeSFX", "InitiateBoostSFX", "ImpactSFX", "OilBarrelImpactSFX", "PointSFX", "BoostEndSFX" })
                Build.Set(engine, clip, Build.Blank<AudioClip>(clip));
            foreach (string source in new[] { "EngineDriveSFX", "EngineIdleSFX", "EngineReverseSFX", "EngineBoostSFX", "EngineScreechSFX", "EngineOneshotSFX", "EnginePointSFX", "EngineScreechDriftSFX" })
                Build.Set(engine, source, Build.Add<AudioSource>(engine.gameObject, source));
            return engine;
        }

        /// <summary>One car type: its body with wheels, paint renderer, exhaust and smoke, and its paints.</summary>
        static VehicleElement Vehicle(GameObject parent, VehicleType type)
        {
            VehicleElement element = Build.Add<VehicleElement>(parent, type.ToString());
            GameObject model = Build.Child(element.gameObject, "Body", false);
            Build.Set(element, "CarType", type);
            Build.Set(element, "Object", model);
            Build.Set(element, "DriveWheels", new List<WheelCollider> { Build.Add<WheelCollider>(model, "RearWheel") });
            WheelCollider front = Build.Add<WheelCollider>(model, "FrontWheel");
            Build.Set(element, "SteerWheels", new List<WheelCollider> { front });
            // The wheel model hangs under the front wheel collider. It serves as both the steering
            // transform and the wheel animator.
            Animator wheel = Build.Add<Animator>(front.gameObject, "WheelModel");
            Build.Set(element, "SteerWheelTransformList", new List<Transform> { wheel.transform });
            Build.Set(element, "WheelAnimatorList", new List<Animator> { wheel });
            Build.Set(element, "currentRenderer", new List<MeshRenderer> { Build.Add<MeshRenderer>(model, "Paint") });
            ParticleSystem exhaust = Build.Add<ParticleSystem>(model, "Exhaust");
            exhaust.gameObject.AddComponent<LensFlare>();
            Build.Set(element, "BoostEffect", new List<ParticleSystem> { exhaust });
            SmokeSpawner smoke = Build.Add<SmokeSpawner>(model, "Smoke");
            Build.Set(smoke, "SteerWheel", wheel.transform);
            // Every call makes a new SmokePuff template, so each car type on each car has its own,
            // the AI prefab's three included.
            GameObject puff = Prefab("SmokePuff");
            puff.AddComponent<ParticleSystem>();
            Build.Set(smoke, "SmokePrefab", puff);
            Build.Set(element, "SmokeSpawners", new List<SmokeSpawner> { smoke });
            Build.Set(element, "SpeedMultiplier", (ObscuredFloat)3f);
            Build.Set(element, "AccelerationMultiplier", (ObscuredFloat)3f);
            Build.Set(element, "HandlingMultiplier", (ObscuredFloat)3f);
            Build.Set(element, "BrakingMaterial", Build.Blank<Material>("BrakeLights"));
            List<VehicleColorElement> paints = new List<VehicleColorElement>();
            // The paint index is cast to VehicleColor, so a Paints count above the number of
            // VehicleColor values yields unnamed enum values. Each material name is the type, a
            // space, then the colour name.
            for (int i = 0; i < Paints(type); i++)
                paints.Add(new VehicleColorElement { SetColor = (VehicleColor)i, SetMaterial = Build.Blank<Material>(type + " " + (VehicleColor)i) });
            Build.Set(element, "VehicleColorList", paints);
            // Only this car type gets the extra plain colour entry.
            if (type == VehicleType.LAMBORGHINI)
                Build.Set(element, "nonTelderiaColor", new VehicleColorElement { SetColor = VehicleColor.CHOICE_ONE, SetMaterial = Build.Blank<Material>("LAMBORGHINIPaint1Plain") });
            return element;
        }

        /// <summary>The AI car prefab: a ghost car with the three AI car types, a gun and its engine sounds.</summary>
        static GameObject AICar()
        {
            // The template lives under the inactive holder, so it runs only once cloned. It
            // carries just three of the car types.
            GameObject car = Prefab("AICar");
            car.tag = "AI";
            GhostCar ghost = car.AddComponent<GhostCar>();
            ghost.AttachedRigidbody = car.AddComponent<Rigidbody>();
            car.AddComponent<BoxCollider>();
            ghost.AwarenessBounds = car.AddComponent<SphereCollider>();
            ghost.MinimapBlip = Build.Add<ParticleSystem>(car, "Blip");
            ghost.AttachedMeshRenderer = Build.Add<MeshRenderer>(car, "Mesh");
            ghost.Left = Build.Child(car, "Left");
            // The side markers sit one unit to either side of the centre.
            ghost.Left.transform.localPosition = Vector3.left;
            ghost.Right = Build.Child(car, "Right");
            ghost.Right.transform.localPosition = Vector3.right;
            ghost.CustomCenterOfMass = Build.Child(car, "CenterOfMass");
            ghost.TargetObjectPrefab = Prefab("Target");
            ghost.TargetObjectPrefab.AddComponent<BoxCollider>().isTrigger = true;
            Build.Set(ghost, "MaxSteerAngle", (ObscuredFloat)30f);
            Build.Set(ghost, "BoostPower", (ObscuredFloat)0.5f);
            Build.Set(ghost, "EngineSFXManagerShard", EngineSounds(car));
            foreach (VehicleType type in new[] { VehicleType.FERRARI, VehicleType.MCLAREN, VehicleType.LAMBORGHINI })
                ghost.VehicleElementList.Add(Vehicle(car, type));

            ProjectileEjector gun = Build.Add<ProjectileEjector>(car, "Gun");
            GameObject turret = Build.Child(gun.gameObject, "Turret");
            GameObject muzzle = Build.Child(turret, "Muzzle");
            muzzle.transform.localPosition = Vector3.forward;
            // The projectile is another template under the holder and is the only entry in the
            // gun's Projectiles list. The muzzle sits one unit ahead of the turret.
            GameObject projectile = Prefab("Projectile");
            projectile.AddComponent<Rigidbody>();
            projectile.AddComponent<SphereCollider>();
            projectile.AddComponent<Projectile>();
            Build.Add<MeshRenderer>(projectile, "Shell").sharedMaterial = Build.Blank<Material>("Shell");
            Build.Set(gun, "Turret", turret.transform);
            Build.Set(gun, "Muzzle", muzzle.transform);
            Build.Set(gun, "Projectiles", new List<GameObject> { projectile });
            Build.Set(gun, "FiringCooldown", 3f);
            Build.Set(gun, "MuzzleSpeed", 500f);
            Build.Set(ghost, "AttachedProjectileEjector", gun);
            return car;
        }

        /// <summary>A track piece 40 long whose snap point turns by the given angle.</summary>
        static TrackSection Section(string name, float turn, bool hazards)
        {
            // Every call builds fresh templates, hazards included, so each tunnel and each track
            // piece has its own copies.
            GameObject piece = Prefab(name);
            TrackSection section = piece.AddComponent<TrackSection>();
            section.SnapPoint = Build.Child(piece, "SnapPoint").transform;
            // The sideways offset is a third of the turn: 30 degrees gives x = 10 and -30 gives x
            // = -10, at 40 ahead. The snap point is rotated by the same angle about Y.
            section.SnapPoint.localPosition = new Vector3(turn / 3f, 0, 40);
            section.SnapPoint.localRotation = Quaternion.Euler(0, turn, 0);
            section.TrackBound = Build.Add<BoxCollider>(piece, "Bound");
            section.TrackBound.isTrigger = true;
            section.TrackBound.size = new Vector3(20, 1, 40);
            // The two waypoints sit at 20 and 40 ahead, the second at the snap point's distance.
            // The sign of turn sets their direction, and zero gives CENTER.
            for (int i = 1; i <= 2; i++)
            {
                Waypoint waypoint = Build.Add<Waypoint>(piece, "Waypoint" + i);
                waypoint.transform.localPosition = Vector3.forward * 20 * i;
                waypoint.direction = turn < 0 ? Direction.LEFT : turn > 0 ? Direction.RIGHT : Direction.CENTER;
                section.TrackWaypoints.Add(waypoint);
            }
            // The revive box sits 2 in. The wall sits 10 to the left, half the bound's width of
            // 20.
            Trigger(piece, "ReviveBox", "ReviveBox").transform.localPosition = Vector3.forward * 2;
            Trigger(piece, "Wall", "Wall", false).transform.localPosition = Vector3.left * 10;
            Trigger(piece, "Ground", "Ground", false);
            // Tunnels pass false and stop here, with only the bound, waypoints, revive box, wall
            // and ground.
            if (!hazards)
                return section;

            GameObject refuel = Build.Child(piece, "Refuel");
            refuel.AddComponent<Refuel>().Fuel = 30f;
            Trigger(refuel, "FuelCan", "Refuel");
            Trigger(piece, "Star", "Point");
            Trigger(Build.Child(piece, "Repair"), "RepairKit", "RepairKit");
            // The out-of-bounds box is solid and sits 15 to the right, beyond the wall's distance
            // on the other side.
            Trigger(piece, "OutOfBounds", "OutOfBounds", false).transform.localPosition = Vector3.right * 15;

            GameObject cops = Trigger(piece, "CopSpawner", "Untagged");
            CopSpawner spawner = cops.AddComponent<CopSpawner>();
            // Each hazard piece builds its own cop car, rock and barrel templates.
            GameObject copCar = Prefab("CopCar");
            copCar.AddComponent<Rigidbody>();
            copCar.AddComponent<BoxCollider>();
            Cops cop = copCar.AddComponent<Cops>();
            Build.Add<Animator>(copCar, "Siren");
            Build.Set(cop, "DriveWheels", new List<WheelCollider> { Build.Add<WheelCollider>(copCar, "RearWheel") });
            Build.Set(cop, "SteerWheels", new List<WheelCollider> { Build.Add<WheelCollider>(copCar, "FrontWheel") });
            Build.Set(spawner, "CopCar", copCar);
            Build.Set(spawner, "SpawnChance", 100f);
            Trigger(piece, "CopsZone", "CopsZone").transform.localPosition = Vector3.forward * 30;

            RockSpawner rocks = Build.Add<RockSpawner>(piece, "RockSpawner");
            GameObject rock = Prefab("Rocks");
            GameObject boulder = Build.Child(rock, "Rock");
            boulder.AddComponent<Animator>();
            boulder.AddComponent<RockAnimatorController>();
            boulder.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Build.Blank<Material>("RockDissolve");
            // The rock's capsule and fall-trigger colliders both start disabled.
            boulder.AddComponent<CapsuleCollider>().enabled = false;
            Trigger(boulder, "RockFall", "Untagged").GetComponent<BoxCollider>().enabled = false;
            Build.Set(rocks, "RockPrefab", rock);
            Build.Set(rocks, "Spawners", new List<Transform> { Build.Child(rocks.gameObject, "RockPoint").transform });
            Build.Set(rocks, "SpawnChance", 100f);

            GameObject barrel = Prefab("Barrel");
            barrel.tag = "Oilslick";
            barrel.AddComponent<Rigidbody>();
            barrel.AddComponent<MeshCollider>();
            barrel.AddComponent<Barrel>();
            Build.Add<MeshRenderer>(barrel, "Drum").sharedMaterial = Build.Blank<Material>("BarrelDissolve");
            section.TrackObjectsList.Add(barrel);
            section.SpawnPoints.Add(Build.Child(piece, "BarrelPoint").transform);

            GameObject billboard = Build.Child(piece, "Billboard");
            billboard.tag = "Billboard";
            billboard.AddComponent<BoxCollider>();
            billboard.AddComponent<Billboard>();
            billboard.AddComponent<MeshRenderer>().sharedMaterial = Build.Blank<Material>("Screen");
            billboard.AddComponent<MaterialOffset>();

            GameObject tree = Trigger(piece, "Tree", "Untagged");
            Tree scenery = tree.AddComponent<Tree>();
            Build.Set(scenery, "tree_renderer", tree.AddComponent<MeshRenderer>());
            Build.Set(scenery, "billboarded_tree", tree.AddComponent<ParticleSystem>());

            FenceConstructor fence = Build.Add<FenceConstructor>(piece, "Fence");
            // The fence's list is filled in place, like the vehicle list, with four posts.
            List<Transform> corners = (List<Transform>)Build.Get(fence, "VerticesReference");
            for (int i = 0; i < 4; i++)
                corners.Add(Build.Child(fence.gameObject, "Post" + i).transform);
            Fragmentation crate = Build.Add<Fragmentation>(piece, "Crate");
            crate.fragmentedPrefab = Prefab("CrateFragments");
            Build.Add<FloatUpdateMultiplier>(piece, "Lights");
            GameObject blocks = Build.Child(piece, "Blocks");
            blocks.AddComponent<TrackBlockRandomizer>();
            // Both blocks start inactive.
            Build.Child(blocks, "BlockA", false);
            Build.Child(blocks, "BlockB", false);
            RuntimeBatcher batcher = Build.Add<RuntimeBatcher>(piece, "Scenery");
            // The blocks and fence are the scenery handed to the batcher.
            Build.Set(batcher, "Batchables", new List<GameObject> { blocks, fence.gameObject });
            return section;
        }

        static LevelledTrackSections Sections()
        {
            // Straight must stay first in NeutralTrackSections, because Level reads index 0 as its
            // straight piece. Level also reads index 0 of the left and right lists as its curves.
            GameObject straight = Section("Straight", 0, true).gameObject;
            GameObject left = Section("CurveLeft", -30, true).gameObject;
            GameObject right = Section("CurveRight", 30, true).gameObject;
            return new LevelledTrackSections
            {
                NeutralTrackSections = new List<GameObject> { straight, left, right },
                LeftTrackSections = new List<GameObject> { left },
                RightTrackSections = new List<GameObject> { right }
            };
        }

        /// <summary>
        /// With no drivers given, the level gets an empty AI personality list.
        /// </summary>
        static Level Level(GameObject holder, LevelledTrackSections pieces, int number, int seconds, int sections, params Personality[] drivers)
        {
            // The end tunnel is built first so its WinBox can be added, 20 in. Only the end tunnel
            // has a WinBox.
            TrackSection end = Section("EndTunnel", 0, false);
            Trigger(end.gameObject, "WinBox", "WinBox").transform.localPosition = Vector3.forward * 20;
            return new Level
            {
                LevelName = "Level " + number,
                LevelNumber = number,
                SecondsToComplete = seconds,
                SectionsToBuild = sections,
                SkyBox = Build.Blank<Material>("Sky" + number),
                TerrainPrefab = Prefab("Terrain" + number),
                TreePrefab = Prefab("Tree" + number),
                StartTunnelSectionPrefab = Section("StartTunnel", 0, false).gameObject,
                EndTunnelSectionPrefab = end.gameObject,
                StraightTrackSectionPrefab = pieces.NeutralTrackSections[0],
                CurveLeftTrackSectionPrefab = pieces.LeftTrackSections[0],
                CurveRightTrackSectionPrefab = pieces.RightTrackSections[0],
                DefinedTrackSections = new List<LevelledTrackSections> { pieces },
                AIPersonalities = new List<Personality>(drivers),
                InfiniteLevel = Build.Child(holder, "InfiniteLevel" + number, false)
            };
        }

        /// <summary>The revive panel, and the car reselection a paid revive opens.</summary>
        static ReviveManager Revive(GameObject canvas)
        {
            ReviveManager revive = Build.Add<ReviveManager>(canvas, "Revive");
            // The cancel button is added later by finding this child by name, so the name must
            // stay as is.
            GameObject main = Build.Child(revive.gameObject, "ReviveMain", false);
            Build.Set(revive, "MainPanel", main);
            Build.Set(revive, "UIBlocker", Build.Child(revive.gameObject, "UIBlocker", false));
            GameObject reselect = Build.Child(revive.gameObject, "ReselectVehicle", false);
            Build.Set(revive, "ReselectVehiclePanel", reselect);
            Reselect(revive, reselect);
            Build.Set(revive, "TitleText", Legacy(main, "ReviveTitle"));
            Build.Set(revive, "DescriptionUIText", Legacy(main, "ReviveDescription"));
            Build.Set(revive, "ReviveCostUIText", Legacy(main, "ReviveCost"));
            Build.Button(main, "ReviveButton", revive.DoRevive, "Revive");
            Build.Set(revive, "DeadTitle", "Wrecked!");
            Build.Set(revive, "OutOfTimeTitle", "Out of time!");
            return revive;
        }

        /// <summary>
        /// A page per car type and an entry per car and paint (the shop's ids): tapping the
        /// car picks it, ReselectPrev/ReselectNext page through the owned types, Select saves the choice for the next level.
        /// </summary>
        static void Reselect(ReviveManager revive, GameObject panel)
        {
            SnappingScrollRect scroll = Build.Add<SnappingScrollRect>(panel, "ReselectScroll");
            RectTransform holder = Build.Child(scroll.gameObject, "ReselectHolder").AddComponent<RectTransform>();
            RectTransform pages = Build.Child(holder.gameObject, "ReselectPages").AddComponent<RectTransform>();
            scroll.content = pages;
            Build.Set(revive, "ReselectVehicleSwipeHolder", holder);
            Build.Set(revive, "ReselectVehicleSwipePanel", pages);
            Build.Set(revive, "SnappingScrollRectReference", scroll);
            List<ReselectVehicleEntry> entries = (List<ReselectVehicleEntry>)Build.Get(revive, "ReselectVehicleEntries");
            foreach (VehicleType type in System.Enum.GetValues(typeof(VehicleType)))
            {
                GameObject page = Build.Child(pages.gameObject, "Reselect" + type);
                for (int paint = 0; paint < Paints(type); paint++)
                {
                    // Each button is named "Car" plus the id, so button names differ only as long
                    // as ItemId gives each type and paint its own id.
                    int id = ItemId(type, paint);
                    VehicleColor color = (VehicleColor)paint;
                    // The lambda captures type and color, which are fresh on each iteration.
                    // Paint, the for-loop variable, is one variable shared across iterations, so
                    // every button would read its final value.
                    Button picture = Build.Button(page, "Car" + id, () =>
                    {
                        revive.SelectVehicleType((int)type);
                        revive.SelectVehicleColor((int)color);
                    }, type + " " + color);
                    picture.gameObject.AddComponent<Image>();
                    // Each paint adds its own Select button and stats label to the page, and both
                    // start hidden.
                    Button select = Build.Button(page, "Select", () =>
                    {
                        revive.SaveSelection();
                        revive.TogglePanelOff();
                    }, "Select");
                    select.gameObject.SetActive(false);
                    GameObject stats = Legacy(page, "ReselectStats", type.ToString()).gameObject;
                    stats.SetActive(false);
                    ReselectVehicleEntry entry = new ReselectVehicleEntry();
                    Build.Set(entry, "id", id);
                    Build.Set(entry, "entry_type", type);
                    Build.Set(entry, "entry_color", color);
                    Build.Set(entry, "entry_objects", new List<GameObject>
                    {
                        Build.Label(picture.gameObject, "Owned", "Owned").gameObject, select.gameObject, picture.gameObject,
                        stats, Build.Label(picture.gameObject, "NotOwned", "Not owned").gameObject
                    });
                    entries.Add(entry);
                }
            }
            Build.Button(panel, "ReselectPrev", () => scroll.ButtonNavigate(false), "<");
            Build.Button(panel, "ReselectNext", () => scroll.ButtonNavigate(true), ">");
        }

        /// <summary>The results panel the score and game-over managers fill: scores, titles, Next / Main Menu / Restart, rankings.</summary>
        static void GameOver(GameObject canvas, GameObject endPanel, GameOverManager gameOver, ScoreManager score, SceneController scenes, LevelManager levels)
        {
            // The results panel starts hidden. The game-over manager drives it through the
            // Animator added here.
            GameObject results = Build.Child(canvas, "GameOverUI", false);
            Animator animator = results.AddComponent<Animator>();
            score.GameOverSavedScore = Legacy(results, "SavedScore");
            score.GameOverTimeDisplay = Legacy(results, "TimeScore");
            score.GameOverPointsDisplay = Legacy(results, "PointsScore");
            score.GameOverCollisionDisplay = Legacy(results, "CollisionScore");
            score.GameOverScoreDisplay = Legacy(results, "FinalScore");
            Image best = Build.Add<Image>(results, "BestScore");
            best.enabled = false;
            Build.Set(score, "BestScore", best);
            Build.Set(score, "GameOverUIAnimator", results);
            Build.Set(gameOver, "GameOverPanelAnimator", animator);
            Build.Set(gameOver, "Title", Legacy(results, "ResultTitle"));
            Build.Set(gameOver, "EndOfRaceTitle", "Race complete!");
            Build.Set(gameOver, "PrematureEndTitle", "Race ended");
            Build.Set(gameOver, "EndOfRacePanel", Build.Child(results, "EndOfRace", false));
            Build.Set(gameOver, "EndOfRaceTotalText", Build.Add<Text>(results, "EndOfRaceTotal", false).gameObject);
            Build.Set(gameOver, "PrematureEndPanel", Build.Child(results, "PrematureEnd", false));
            Build.Set(gameOver, "PrematureEndTotalText", Build.Add<Text>(results, "PrematureEndTotal", false).gameObject);
            Build.Set(gameOver, "Trophy", Build.Child(results, "Trophy", false));
            Build.Set(gameOver, "Confetti", Build.Child(results, "Confetti", false));
            GameObject next = Build.Child(results, "ContinuePanel", false);
            Build.Set(gameOver, "ContinuePanel", next);
            Build.Button(next, "Next", gameOver.Next, "Next");
            Build.Button(results, "MainMenu", gameOver.MainMenu, "Main Menu");
            Build.Button(results, "Restart", gameOver.Restart, "Restart");
            ((UnityEngine.Events.UnityEvent)Build.Get(gameOver, "NextEvent")).AddListener(() => scenes.ProceedAction(levels));
            ((UnityEngine.Events.UnityEvent)Build.Get(gameOver, "MainMenuEvent")).AddListener(scenes.MainMenuAction);
            ((UnityEngine.Events.UnityEvent)Build.Get(gameOver, "RestartEvent")).AddListener(scenes.RestartAction);
            Build.Set(gameOver, "ChallengeText", Build.Label(endPanel, "ChallengeText"));
            Build.Set(gameOver, "UploadRankingsText", Build.Label(endPanel, "UploadRankingsText"));
            Build.Button(endPanel, "Rankings", gameOver.UploadRankings, "Rankings");
        }

        /// <summary>The pause menu: resume and the music, sound and vibration switches.</summary>
        static GameObject InGameMenu(GameObject canvas, LevelManager levels, SceneController scenes)
        {
            // The menu is returned so Game can add the End race button and hand it to the level
            // manager.
            GameObject menu = Build.Child(canvas, "InGameMenu", false);
            Build.Label(menu, "PausedTitle", "Paused");
            // Resume unpauses first, then closes the menu through the level manager's toggle.
            Build.Button(menu, "Resume", () =>
            {
                scenes.DoPause(false);
                levels.ToggleInGameMenu();
            }, "Resume");
            Build.Switch(menu, "Music", SettingsType.BGM, levels.ToggleBGM, "Music");
            Build.Switch(menu, "Sound", SettingsType.SFX, levels.ToggleSFX, "Sound");
            Build.Switch(menu, "Vibration", SettingsType.VIBRATION, levels.ToggleVibration, "Vibration");
            Build.Button(menu, "Quit", scenes.Quit, "Quit game");
            return menu;
        }
    }
}
