// Stand-in for UnityEngine.UI.InputField (Unity engine, not available here): holds the typed text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
