/*
 * Checks the race itself, from the countdown to the clock running out, each test starting with
 * Play.Race so a named guest sits at level 1's countdown before its own commands. Speed reads the
 * speedometer from the printed screen, Car looks up the player's VehicleController, and Fuel reads
 * the boost gauge image's fill. Most checks set the screen text beside state read straight from
 * Unity objects: wheel colliders, audio sources, transforms, materials and Time.timeScale.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The race: level start, countdown, driving, pickups and hazards, timer, in-game menu.</summary>
    public class RaceTests
    {
        /// <summary>
        /// Looked up on each read rather than kept, so it reflects the scene at the moment of the
        /// assertion.
        /// </summary>
        static VehicleController Car { get { return Object.FindObjectOfType<VehicleController>(); } }

        /// <summary>
        /// Takes the first Speed number on the screen and parses it with the invariant culture so
        /// the decimal point reads the same on any machine; a screen without one gives an empty
        /// string, which float.Parse rejects with an exception.
        /// </summary>
        static float Speed(string screen)
        {
            return float.Parse(System.Text.RegularExpressions.Regex.Match(screen, "Speed: ([0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The boost fuel gauge: 0.02 empty, 0.98 full.</summary>
        static float Fuel { get { return GameObject.Find("FuelGauge").GetComponent<UnityEngine.UI.Image>().fillAmount; } }

        [Fact]
        public void LevelStartBuildsTrackGridAndCar()
        {
            using (Play play = new Play())
            {
                // Race returns the screen at the countdown, where the level banner shows.
                Assert.Contains("LevelText: Level 1", play.Race());
                // The track pieces are the TrackManager's direct children, in build order.
                Transform[] track = Object.FindObjectOfType<TrackManager>().transform.Cast<Transform>().ToArray();
                Assert.Equal("StartTunnel(Clone)", track.First().name);
                Assert.Equal("EndTunnel(Clone)", track.Last().name);
                // At least eight pieces, counting both tunnels.
                Assert.True(track.Length >= 8);
                // For each AI car, the paint material of its one active vehicle model.
                string[] paints = Object.FindObjectsOfType<GhostCar>()
                    .Select(ai => ai.VehicleElementList.Single(v => v.GetObject.activeSelf).GetObject.transform.Find("Paint").GetComponent<MeshRenderer>().sharedMaterial.name).ToArray();
                // The AI cars wear two different paints, neither of them the player's LAMBORGHINI
                // CHOICE_ONE.
                Assert.Equal(2, paints.Distinct().Count());
                Assert.DoesNotContain("LAMBORGHINI CHOICE_ONE", paints);
                Assert.Equal("LAMBORGHINI CHOICE_ONE", GameObject.Find("Car/LAMBORGHINI/Body/Paint").GetComponent<MeshRenderer>().sharedMaterial.name);
                AudioSource music = GameObject.Find("BGMChannel").GetComponent<AudioSource>();
                Assert.True(!music.mute && music.clip.name == "GAME");
            }
        }

        [Fact]
        public void CountdownStartsTimerAndAICars()
        {
            using (Play play = new Play())
            {
                play.Race();
                // The countdown's sound events 1 and 4 are sent by hand; the clock still shows the
                // full minute, so it does not run before Go.
                Assert.Contains("Time: 1:00", play.Do("send StartCountdown PlayCountdownSFX 1", "wait 3", "send StartCountdown PlayCountdownSFX 4"));
                Assert.Equal("GAME", GameObject.Find("BGMChannel").GetComponent<AudioSource>().clip.name);
                // Go starts the clock; two seconds later it reads 0:58, and RemoveUI takes away
                // the level banner and launch text.
                string screen = play.Do(Play.Go, "wait 2", "send StartCountdown RemoveUI");
                Assert.Contains("Time: 0:58", screen);
                Assert.DoesNotContain("Level 1", screen);
                Assert.DoesNotContain("Launching", screen);
                // Every AI car has torque on its first drive wheel and has moved beyond z = 15.
                Assert.All(Object.FindObjectsOfType<GhostCar>(), ai => Assert.True(ai.DriveWheels[0].motorTorque > 0 && ai.transform.position.z > 15f, ai.transform.position.ToString()));
                // Exactly two Target clones exist once the race runs.
                Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Target(Clone)"));
            }
        }

        [Fact]
        public void ThrottleMovesBoostSpeedsUpAndBurnsFuelTiltSteers()
        {
            using (Play play = new Play())
            {
                play.Race();
                // Speed after one second of throttle alone, the baseline for the boost check.
                float throttled = Speed(play.Do(Play.Go, "hold ThrottleButton 1"));
                // Three seconds of boost then a 0.4 tilt; screen prints the state after both.
                string screen = play.Do("hold BoostButton 3", "tilt 0.4", "screen");
                Assert.InRange(Fuel, 0.42f, 0.43f);
                // Four seconds of driving with no stuck crash; boost gains more a second than the throttle's first second.
                Assert.NotEqual(VehicleController.CARSTATE.DEAD, Car.currentState);
                // The speed gained during boost must exceed three times the one-second throttle
                // speed.
                Assert.True(Speed(screen) - throttled > 3 * throttled, screen);
                // A tilt of 0.4 gives a steer of 24, both on screen and on the front wheel
                // collider.
                Assert.Contains("Steer: 24", screen);
                Assert.Equal(24f, GameObject.Find("Car/LAMBORGHINI/Body/FrontWheel").GetComponent<WheelCollider>().steerAngle);

                // Dragging the throttle 50 pixels up (half its Sensitivity) boosts at half: the fuel falls half as fast as under BoostButton.
                float fuel = Fuel;
                // The third argument is the drag distance in pixels.
                play.Do("hold ThrottleButton 1 50");
                Assert.InRange(fuel - Fuel, 0.01f, 0.015f);

                // Twenty seconds of boost empties the gauge, which stops at exactly 0.02.
                play.Do("hold BoostButton 20");
                Assert.Equal(0.02f, Fuel);
                // The engine's volume settles near half of its speed's level (VolumeMultiplier 0.5).
                Assert.True(GameObject.Find("Car/EngineSFX/EngineDriveSFX").GetComponent<AudioSource>().volume > 0.35f);
            }
        }

        [Fact]
        public void PickupsHitsAndReviveAtLastReviveBox()
        {
            using (Play play = new Play())
            {
                play.Race();
                // Two fuel cans fill the gauge to its 0.98 top.
                play.Do(Play.Go, "enter Car FuelCan", "enter Car FuelCan");
                Assert.Equal(0.98f, Fuel);
                // A star, a wall and an AI car in turn: one point, and the two hits leave
                // durability at 98.
                string screen = play.Do("enter Car Star", "enter Car Wall", "enter Car AICar(Clone)");
                Assert.Contains("Points: 1", screen);
                Assert.Contains("Durability: 98", screen);
                // Once damaged, the durability gauge is tinted: its blue channel falls below full.
                Assert.True(GameObject.Find("DurabilityGauge").GetComponent<UnityEngine.UI.Image>().color.b < 1f);
                // A repair kit brings durability back to 100.
                Assert.Contains("Durability: 100", play.Do("enter Car RepairKit"));
                // A barrel starts a 5-second oil slick.
                Assert.Contains("OilSlickSeconds: 5", play.Do("enter Car Barrel(Clone)"));

                // Entering the ReviveBox makes it the point the revive returns to.
                play.Do("enter Car ReviveBox");
                Vector3 box = Host.Session.Find("ReviveBox").transform.position;
                // After X and two seconds the car stands exactly at the box's position, cruising
                // again.
                play.Do("key X", "wait 2");
                Assert.Equal(box, Car.transform.position);
                Assert.Equal(VehicleController.CARSTATE.CRUISING, Car.currentState);
                // The revive cut the slick short; the next slick starts its own.
                Assert.Contains("OilSlickSeconds: 5", play.Do("enter Car Barrel(Clone)"));

                // The camera entering the CopSpawner brings out a cop car whose wheel torque is
                // 2000.
                play.Do("enter CopSpawner MainCamera");
                Assert.Equal(2000f, Object.FindObjectOfType<Cops>().GetComponentInChildren<WheelCollider>().motorTorque);
            }
        }

        [Fact]
        public void TimerEndsWithFinalSecondsAndOutOfTimePanel()
        {
            using (Play play = new Play())
            {
                play.Race();
                // From 10 the final seconds show the clock's second, with no earlier number coming back over it.
                play.Do(Play.Go, "wait 50");
                // Twelve samples a tenth of a second apart cover 1.2 seconds from the 0:10 mark.
                for (int sample = 0; sample < 12; sample++)
                {
                    string shown = play.Do("wait 0.1");
                    // The pattern drops a leading zero, so 0:09 gives 9; FinalSecondsText must
                    // show that number followed by a newline, which keeps a 1 from passing for 10.
                    Assert.Contains("FinalSecondsText: " + System.Text.RegularExpressions.Regex.Match(shown, "Time: 0:0?([0-9]+)").Groups[1].Value + "\n", shown);
                }
                // Ten more seconds run the clock out: it shows a bare 0 and the out-of-time panel
                // opens.
                string screen = play.Do("wait 10");
                // A newline is added to the screen so the match holds even if the time line comes
                // last.
                Assert.Contains("Time: 0\n", screen + "\n");
                Assert.Contains("ReviveTitle: Out of time!", screen);
                Assert.Equal(VehicleController.CARSTATE.DEAD, Car.currentState);
            }
        }

        [Fact]
        public void BackKeyPausesAndMenuSwitchesSound()
        {
            using (Play play = new Play())
            {
                play.Race();
                // Escape pauses; Sound mutes the effects channel while the music keeps playing.
                string screen = play.Do(Play.Go, "wait 1", "key Escape", "wait 3", "tap Sound");
                AudioSource music = GameObject.Find("BGMChannel").GetComponent<AudioSource>();
                Assert.False(music.mute);
                Assert.True(GameObject.Find("SFXChannel1").GetComponent<AudioSource>().mute);
                // Music mutes the background channel and swaps its button's sprite.
                screen = play.Do("tap Music");
                Assert.Contains("PausedTitle: Paused", screen);
                // The clock stopped at 0:59 while paused, with timeScale at zero.
                Assert.Contains("Time: 0:59", screen);
                Assert.Equal(0f, Time.timeScale);
                Assert.True(music.mute);
                // The default of true makes a missing SFX key fail, so this proves the switch
                // saved false.
                Assert.False(ObscuredPrefs.GetBool("SFX", true));
                Assert.Equal("MusicOff", GameObject.Find("Music").GetComponent<UnityEngine.UI.Image>().sprite.name);

                screen = play.Do("tap Resume", "wait 2");
                Assert.DoesNotContain("Paused", screen);
                // Two seconds after resuming the clock has moved from 0:59 to 0:57.
                Assert.Contains("Time: 0:57", screen);
            }
        }
    }
}
