/*
 * On start, sets the image's sprite from the first list entry matching the localization manager's
 * selected country, keeping the current sprite when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DynamicSprite : MonoBehaviour
{
	[SerializeField]
	private List<SpriteData> SpriteList;

	[SerializeField]
	private Image ImageObject;

	// Start is called before the first frame update
	private void Start()
	{
		SpriteData source = SpriteList.Where(delegate(SpriteData x)
		{
			return x.country == LocalizationManager.instance.SelectedCountry;
		}).FirstOrDefault();
		if (source != null)
		{
			ImageObject.sprite = source.sprite;
		}
	}
}
