/*
 * On start, replaces the renderer's main texture with that of the first list entry matching the
 * localization manager's selected country.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DynamicTexture : MonoBehaviour
{
	[SerializeField]
	private List<TextureData> TexttureList;

	[SerializeField]
	private Renderer RendererObject;

	private Material mMaterial;

	// Start is called before the first frame update
	private void Start()
	{
		TextureData source = TexttureList.Where(delegate(TextureData x)
		{
			return x.country == LocalizationManager.instance.SelectedCountry;
		}).FirstOrDefault();
		if (source != null)
		{
			// Reading Renderer.material gives this renderer its own material copy, so other
			// renderers using the same asset keep their texture.
			RendererObject.material.mainTexture = source.texture;
		}
	}
}
