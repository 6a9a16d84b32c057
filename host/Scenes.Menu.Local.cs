// The host's builder for the Menu's localized labels and per-country art (see Scenes.Menu.cs).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Labels in the player's language; art picked for the chosen country.</summary>
        static void MenuLocalized(GameObject root)
        {
            // The localization key goes on a LocalizationText added to the label's own GameObject,
            // next to the text it belongs to. The English string passed to Build.Label is the text
            // the label is built with.
            Build.Set(Build.Label(root, "LoginRewardLabel", "Login Reward").gameObject.AddComponent<LocalizationText>(), "key", "login_reward");
            Build.Set(Build.Label(root, "SubscribeLabel", "Subscribe").gameObject.AddComponent<LocalizationText>(), "key", "subscribe");

            // Three per-country holders follow. Each is a component on the same GameObject as the
            // Image or MeshRenderer it is handed: DynamicSprite for the logo, DynamicTexture for
            // the billboard and DynamicMaterials for the flag.
            Image logo = Build.Add<Image>(root, "CarrierLogo");
            DynamicSprite sprite = logo.gameObject.AddComponent<DynamicSprite>();
            Build.Set(sprite, "ImageObject", logo);
            MeshRenderer billboard = Build.Add<MeshRenderer>(root, "Billboard");
            // Only the billboard renderer gets a material of its own here; the flag renderer gets
            // none before its DynamicMaterials is attached.
            billboard.material = Build.Blank<Material>("BillboardMaterial");
            DynamicTexture texture = billboard.gameObject.AddComponent<DynamicTexture>();
            Build.Set(texture, "RendererObject", billboard);
            MeshRenderer flag = Build.Add<MeshRenderer>(root, "Flag");
            DynamicMaterials materials = flag.gameObject.AddComponent<DynamicMaterials>();
            Build.Set(materials, "RendererObject", flag);
            // Each pass over a Country value adds one entry to each of the three lists, so they
            // grow in the enum's order and by the same count. Every entry gets a blank asset named
            // "Logo", "Billboard" or "Flag" followed by the value's name, so a new Country value
            // gets its entries here with no other change.
            foreach (LocalizationManager.Country country in Enum.GetValues(typeof(LocalizationManager.Country)))
            {
                ((List<SpriteData>)Build.Get(sprite, "SpriteList")).Add(new SpriteData { country = country, sprite = Build.Blank<Sprite>("Logo" + country) });
                ((List<TextureData>)Build.Get(texture, "TexttureList")).Add(new TextureData { country = country, texture = Build.Blank<Texture>("Billboard" + country) });
                ((List<MaterialData>)Build.Get(materials, "MaterialList")).Add(new MaterialData { country = country, material = Build.Blank<Material>("Flag" + country) });
            }
        }
        /// <summary>The version and frame-rate readouts, the music and sound buttons, popup paging and the push-test body.</summary>
        static void MenuExtras(GameObject root, GameObject popups, SnappingScrollRect scroll)
        {
            // The version is a plain UI Text, while the frame-rate readout is a TextMeshPro label
            // handed to the FPSDisplay on its own object.
            Build.Add<Text>(root, "Version").gameObject.AddComponent<VersionDisplay>();
            TextMeshProUGUI fps = Build.Label(root, "FPS");
            Build.Set(fps.gameObject.AddComponent<FPSDisplay>(), "FPSCounter", fps);
            Settings settings = Build.Add<Settings>(root, "SoundSettings");
            Build.Button(settings.gameObject, "BGM", settings.ToggleBGM, "Music");
            Build.Button(settings.gameObject, "SFX", settings.ToggleSFX, "Sound");
            // The popup arrows page the snapping scroll rect that Menu builds: false steps left
            // and true steps right. Menu calls this method only after that scroll exists.
            Build.Button(popups, "PopupLeft", () => scroll.ButtonNavigate(false), "<");
            Build.Button(popups, "PopupRight", () => scroll.ButtonNavigate(true), ">");

            Test test = Build.Add<Test>(root, "TestBody");
            // The Rigidbody is added to the Test body's own object and handed to it with a
            // Magnitude of 5f. The four buttons below call its Up, Down, Left and Right directly.
            Build.Set(test, "AttachedRigidbody", test.gameObject.AddComponent<Rigidbody>());
            Build.Set(test, "Magnitude", 5f);
            Build.Button(test.gameObject, "PushUp", test.Up, "Up");
            Build.Button(test.gameObject, "PushDown", test.Down, "Down");
            Build.Button(test.gameObject, "PushLeft", test.Left, "Left");
            Build.Button(test.gameObject, "PushRight", test.Right, "Right");
        }
    }
}
