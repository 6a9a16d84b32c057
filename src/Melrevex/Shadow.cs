/*
 * Drop shadow for a moving object: each frame a ray cast straight down places a shadow sprite on
 * the surface below, turns it toward the Forward marker and fades it with height. The sprite is
 * hidden when nothing is within ShadowRange.
 */
using UnityEngine;

namespace Melrevex
{
	public class Shadow : MonoBehaviour
	{
		[SerializeField]
		private Transform ShadowTransform;
		[SerializeField]
		private Transform Forward;
		[SerializeField]
		private float ShadowRange;
		[SerializeField]
		private SpriteRenderer ShadowRenderer;
		[SerializeField]
		private Vector3 Offset;

		private RaycastHit HitInfo;
		private Color ColorCache;

		// Update is called once per frame
		void Update()
		{
			if (Physics.Raycast(transform.position, Vector3.down, out HitInfo, ShadowRange))
			{
				ShadowRenderer.gameObject.SetActive(true);
				ShadowTransform.position = HitInfo.point + Offset;
				// The look point uses the shadow's own height, so it turns only around the
				// vertical axis and stays flat.
				ShadowTransform.LookAt(new Vector3(Forward.position.x, ShadowTransform.position.y, Forward.position.z), Vector3.up);

				// Color is a struct, so it is copied, changed and written back.
				ColorCache = ShadowRenderer.color;
				// Alpha falls with height: with ShadowRange 10, a hit 2.5 below gives 0.75.
				ColorCache.a = (1f - (HitInfo.distance / ShadowRange));
				ShadowRenderer.color = ColorCache;
			}
			else
			{
				ShadowRenderer.gameObject.SetActive(false);
			}
		}
	}
}
