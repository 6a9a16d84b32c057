using UnityEngine;
using TMPro;

namespace LANRAREX.UI
{
    /// <summary>
    /// One leaderboard row, or the player's own data: puts the values into the row's texts.
    /// </summary>
    public class LANRAREX_UILeaderboardUserData : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI NameText;
        [SerializeField]
        private TextMeshProUGUI RankText;
        [SerializeField]
        private TextMeshProUGUI ScoreText;

        public string SetName { set { NameText.text = value; } }
        public string SetRank { set { RankText.text = value; } }
        public string SetScore { set { ScoreText.text = value; } }
    }
}
