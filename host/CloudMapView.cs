using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The cloud map for the player: what `show` prints there (the buttons near the marker with their state, coins, hearts, heart timer).
    public static class CloudMapView
    {
        public static string Show()
        {
            GameObject canvas = GameObject.Find("MapCanvas");
            GameObject head = GameObject.Find("UIHead");
            if (canvas == null || canvas.GetComponent<MapsManager>() == null || head == null)
                return "";
            StringBuilder sb = new StringBuilder();
            sb.Append("cloud map  coins ").Append(GameHost.TextAt(head, "Scaler/Head/Golds/Text"));
            bool unlimited = head.transform.Find("Scaler/Head/Heart/Heart_Image/Image").gameObject.activeSelf;
            sb.Append("  hearts ").Append(unlimited ? "unlimited" : GameHost.TextAt(head, "Scaler/Head/Heart/Text"));
            sb.Append(" (").Append(GameHost.TextAt(head, "Scaler/Head/Heart/Timer")).Append(")\n");

            // The shown buttons (the map hides those past the next lock cloud) in level order, the marker's button, and up to ten buttons around it with their picture.
            List<Map_BtnLevel> shown = new List<Map_BtnLevel>();
            Buttons(canvas.transform, shown);
            shown.Sort((a, b) => a.rwIndex.CompareTo(b.rwIndex));
            Transform step = canvas.GetComponent<MapsManager>().Step.transform;
            Map_BtnLevel marker = step.parent == null ? null : step.parent.GetComponent<Map_BtnLevel>();
            int at = marker == null ? 0 : marker.rwIndex;
            sb.Append("levels 1-").Append(shown.Count).Append(" shown, ");
            sb.Append(canvas.GetComponentsInChildren<Map_LockCloud>().Length).Append(" lock cloud(s), marker on ");
            sb.Append(marker == null ? "-" : (at + 1).ToString()).Append('\n');
            List<string> near = new List<string>();
            foreach (Map_BtnLevel btn in shown)
            {
                if (btn.rwIndex >= at - 4 && btn.rwIndex <= at + 5)
                    near.Add(GameHost.TextAt(btn.gameObject, "Text") + " " + btn.GetComponent<Image>().sprite.name);
            }
            sb.Append("levels: ").Append(string.Join(", ", near)).Append('\n');
            return sb.ToString();
        }

        // The buttons set active, on clouds in view or not.
        static void Buttons(Transform t, List<Map_BtnLevel> list)
        {
            if (t.GetComponent<Map_BtnLevel>() != null && t.gameObject.activeSelf)
                list.Add(t.GetComponent<Map_BtnLevel>());
            for (int i = 0; i < t.childCount; i++)
                Buttons(t.GetChild(i), list);
        }
    }
}
