// Stand-in for TMPro (TextMesh Pro): TMP_InputField, which holds its text and raises onEndEdit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        // Null counts as "", as TMP does.
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        // Fired by the host when it finishes typing into the field, as Unity does when editing ends.
        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }
    }
}
