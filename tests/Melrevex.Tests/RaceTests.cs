using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Melrevex.Tests
{
    /// <summary>The race: level start, countdown, driving, pickups and hazards, timer, in-game menu.</summary>
    public class RaceTests
    {
        /// <summary>A guest at the Menu starts level 1 in a FERRARI of the second paint, as the garage saves it.</summary>
        static string Race(Play play, params string[] commands)
        {
            play.Do("tap Malaysia", "wait 2", "tap No", "wait 2");
            ObscuredPrefs.SetString("VEHICLESELECTION", "FERRARI");
            ObscuredPrefs.SetString("COLORSELECTION", "CHOICE_TWO");
            ObscuredPrefs.SetString("VEHICLESELECTIONID", "5011");
            ObscuredPrefs.SetInt("CURRENTLEVEL", 1);
            ObscuredPrefs.Save();
            SceneManager.LoadScene("Game");
            return play.Do(new[] { "wait 1" }.Concat(commands).ToArray());
        }

        [Fact]
        public void LevelStartBuildsTrackGridAndCar()
        {
            using (Play play = new Play())
            {
                string screen = Race(play, "screen");
                System.Console.Error.WriteLine(screen);
                Assert.Contains("LevelText: Level 1", screen);
            }
        }
    }
}
