/*
 * Fills the name and high-score labels from the game manager whenever the object is enabled;
 * UpdateProfile runs the same refresh on demand.
 */
using UnityEngine;
using TMPro;
using LANRAREX.Unity;

namespace Melrevex
{
    public class UserProfile : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI NameEntry;

        [SerializeField]
        private TextMeshProUGUI HiscoreEntry;

        private void OnEnable()
        {
            NameEntry.text = Game.Manager.GetPlayerName;
            HiscoreEntry.text = Game.Manager.GetPlayerHiscore;
        }

        public void UpdateProfile()
        {
            OnEnable();
        }
    }
}
