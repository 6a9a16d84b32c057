// Stand-in for TMPro (TextMesh Pro): TextMeshProUGUI, which holds its string (colour comes from Graphic).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }
}
