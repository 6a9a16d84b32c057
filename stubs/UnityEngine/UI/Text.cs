// Stand-in for UnityEngine.UI (Unity UI): Text, which holds its string.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        // Null is stored as "", as Unity does.
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
