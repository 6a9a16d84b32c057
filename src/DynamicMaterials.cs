/*
 * On start, applies to the renderer the material of the first list entry whose country equals the
 * localization manager's selected country, leaving it unchanged when none matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DynamicMaterials : MonoBehaviour
{
	[SerializeField]
	private List<MaterialData> MaterialList;

	[SerializeField]
	private Renderer RendererObject;

	// Start is called before the first frame update
	private void Start()
	{
		MaterialData source = MaterialList.Where(delegate(MaterialData x)
		{
			return x.country == LocalizationManager.instance.SelectedCountry;
		}).FirstOrDefault();
		if (source != null)
		{
			RendererObject.material = source.material;
		}
	}
}
