using UnityEngine;
using UnityEngine.UI;
using LANRAREX.Unity;

namespace LANRAREX.UI
{
    /// <summary>
    /// Shows one setting's on/off state on this switch's Image while its panel is open. A tap flips
    /// the setting through the switch's Button, wired to Settings or LevelManager (ToggleBGM,
    /// ToggleSFX, ToggleVibration), and the manager then calls the registered listener.
    /// </summary>
    public class LANRAREX_UIToggle : MonoBehaviour
    {
        [SerializeField]
        private SettingsType SettingsType;
        [SerializeField]
        private Sprite OnSprite;
        [SerializeField]
        private Sprite OffSprite;

        public void RegisterEvent()
        {
            Game.Manager.RegisterEvent(SettingsType, DisplayState);
        }

        public void DeregisterEvent()
        {
            Game.Manager.DeregisterEvent(SettingsType, DisplayState);
        }

        private void DisplayState(bool toggle)
        {
            GetComponent<Image>().sprite = toggle ? OnSprite : OffSprite;
        }
    }
}
