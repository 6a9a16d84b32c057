/*
 * Spins its GameObject about the vertical axis at a speed that does not depend on frame rate.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CodeStage.AntiCheat.Examples
{
	[AddComponentMenu("")]
	public class ActRotatorExample : MonoBehaviour {

		[Range(1, 100)]
		public float speed = 5f;

		// Update is called once per frame
		void Update () {
			// Scaling by deltaTime makes speed a rate in degrees per second.
			transform.Rotate (0, speed * Time.deltaTime, 0);
		}
	}
}
