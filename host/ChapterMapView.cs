using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The chapter map for the player: what `show` prints there (chapter, level points and their state, those in view, coins and hearts).
    public static class ChapterMapView
    {
        public static string Show()
        {
            GameObject canvas = GameObject.Find("MapCanvas");
            if (canvas == null || canvas.GetComponent<MapSceneManager>() == null)
                return "";
            StringBuilder sb = new StringBuilder();
            sb.Append("chapter ").Append(M_GameData.GetCurrentChapter());
            sb.Append("  coins ").Append(GameHost.TextAt(canvas, "Header/Coin/Text"));
            GameObject limited = GameObject.Find("MapCanvas/Header/Heart/Icon/Limited");
            sb.Append("  hearts ").Append(limited != null ? GameHost.TextAt(canvas, "Header/Heart/Icon/Limited/Text") : "unlimited");
            GameObject countDown = GameObject.Find("MapCanvas/Header/Heart/CountDown");
            sb.Append(countDown != null ? " (next " + GameHost.TextAt(canvas, "Header/Heart/CountDown") + ")" : " (full)");
            sb.Append('\n');

            // Each point: its number, then "done" with its filled stars, "current" or "locked"; ten to a line. Then the points in
            // the scroll view (the map's heights from its bottom edge, the view's bottom at minus the content's y).
            List<string> points = new List<string>();
            List<string> inView = new List<string>();
            float bottom = -((RectTransform)canvas.transform.Find("ScrollView/Content")).anchoredPosition.y;
            float top = bottom + ((RectTransform)canvas.transform.Find("ScrollView")).rect.height;
            foreach (LevelPointControl point in canvas.GetComponentsInChildren<LevelPointControl>())
            {
                float y = point.transform.localPosition.y;
                if (y >= bottom && y <= top)
                    inView.Add(GameHost.TextAt(point.gameObject, "Title"));
                string state = point.GetStatus() == Status.Doing ? "current" : point.GetStatus() == Status.ToDo ? "locked" : "done";
                string stars = "";
                foreach (Image star in point.transform.Find("Stars").GetComponentsInChildren<Image>())
                    stars += star.enabled && star.sprite != null && star.sprite.name == "star_full" ? "*" : "";
                points.Add(GameHost.TextAt(point.gameObject, "Title") + " " + state + (stars == "" ? "" : " " + stars));
            }
            for (int i = 0; i < points.Count; i += 10)
                sb.Append("levels: ").Append(string.Join(", ", points.GetRange(i, System.Math.Min(10, points.Count - i)))).Append('\n');
            sb.Append("in view: levels ").Append(inView.Count == 0 ? "none" : inView[0] + "-" + inView[inView.Count - 1]).Append('\n');
            return sb.ToString();
        }
    }
}
