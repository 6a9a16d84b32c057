// The host's builder for the Menu's localized labels and per-country art (see Scenes.Menu.cs).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Labels in the player's language with the country's carrier; art picked for the chosen country.</summary>
        static void MenuLocalized(GameObject root)
        {
            Build.Set(Build.Label(root, "Welcome", "Celcom Game Hero subscribers race for free!").gameObject.AddComponent<LocalizationText>(), "key", "menu_welcome");
            Build.Set(Build.Label(root, "Tagline", "Hold START to race").gameObject.AddComponent<LocalizationText>(), "key", "menu_hold_start");

            Image logo = Build.Add<Image>(root, "CarrierLogo");
            DynamicSprite sprite = logo.gameObject.AddComponent<DynamicSprite>();
            Build.Set(sprite, "ImageObject", logo);
            MeshRenderer billboard = Build.Add<MeshRenderer>(root, "Billboard");
            billboard.material = Build.Blank<Material>("BillboardMaterial");
            DynamicTexture texture = billboard.gameObject.AddComponent<DynamicTexture>();
            Build.Set(texture, "RendererObject", billboard);
            MeshRenderer flag = Build.Add<MeshRenderer>(root, "Flag");
            DynamicMaterials materials = flag.gameObject.AddComponent<DynamicMaterials>();
            Build.Set(materials, "RendererObject", flag);
            foreach (LocalizationManager.Country country in Enum.GetValues(typeof(LocalizationManager.Country)))
            {
                ((List<SpriteData>)Build.Get(sprite, "SpriteList")).Add(new SpriteData { country = country, sprite = Build.Blank<Sprite>("Logo" + country) });
                ((List<TextureData>)Build.Get(texture, "TexttureList")).Add(new TextureData { country = country, texture = Build.Blank<Texture>("Billboard" + country) });
                ((List<MaterialData>)Build.Get(materials, "MaterialList")).Add(new MaterialData { country = country, material = Build.Blank<Material>("Flag" + country) });
            }
        }
    }
}
