/*
 * Scrolls this renderer's shared material texture every frame: the vertical offset climbs in 0.1
 * steps and wraps back to 0, while the horizontal offset jumps to a new random value in -1..1 each
 * frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class MaterialOffset : MonoBehaviour
{
	public Material SharedMaterial;
	private float OffsetValue;

	private void Start()
	{
		// Because this is the shared material, the offset change shows on every renderer that uses
		// it, not only this one.
		SharedMaterial = GetComponent<Renderer>().sharedMaterial;
		OffsetValue = 0f;

		StartCoroutine(OffsetRoutine());
	}

	IEnumerator OffsetRoutine()
	{
		while (true)
		{
			if (OffsetValue < 1f) OffsetValue += 0.1f;
			else OffsetValue = 0f;

			SharedMaterial.mainTextureOffset = OffsetValue * Vector2.up + Vector2.right * Random.Range(-1f, 1f);
			yield return null;
		}
	}
}
