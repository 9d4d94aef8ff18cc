// Stand-in for UnityEngine.UI.Dropdown (Unity engine, not available here): the chosen option's index; a change shows the option's text in captionText and runs onValueChanged.
// A click opens the option list, "Dropdown List": a copy of the template beside it with the template's one row once an option
// ("Item N: text", its Text showing the option); a click on a row chooses that option and closes the list.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        // A row of the open list: it takes the press, and its click chooses its option.
        public class DropdownItem : Selectable, IPointerClickHandler
        {
            internal Dropdown m_Dropdown;
            internal int m_Index;

            public virtual void OnPointerClick(PointerEventData eventData)
            {
                m_Dropdown.value = m_Index;
                Destroy(m_Dropdown.m_List);
            }
        }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        private GameObject m_List;

        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // Kept within the options; setting the value it already has does nothing.
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                    return;
                m_Value = Mathf.Max(0, Mathf.Min(m_Options.Count - 1, value));
                if (m_CaptionText != null)
                    m_CaptionText.text = m_Options[m_Value].text;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || m_List != null)
                return;
            m_List = Instantiate(m_Template.gameObject, m_Template.parent);
            m_List.name = "Dropdown List";
            m_List.SetActive(true);
            Transform row = m_List.transform.GetChild(0);
            for (int i = 1; i < m_Options.Count; i++)
                Instantiate(row, m_List.transform);
            for (int i = 0; i < m_Options.Count; i++)
            {
                Transform item = m_List.transform.GetChild(i);
                item.name = "Item " + i + ": " + m_Options[i].text;
                item.GetComponentInChildren<Text>().text = m_Options[i].text;
                DropdownItem d = item.gameObject.AddComponent<DropdownItem>();
                d.m_Dropdown = this;
                d.m_Index = i;
            }
        }
    }
}
