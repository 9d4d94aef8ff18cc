// Stand-in for UnityEngine.UI.InputField (Unity engine, not available here): holds its text (nothing is typed here).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
        }
    }
}
