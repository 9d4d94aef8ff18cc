// Stand-in for DOTween's path plugin (Demigiant's tween library, not available here): a point along a path of waypoints.
using UnityEngine;

namespace DG.Tweening.Plugins
{
    public static class PathPlugin
    {
        // The point at the fraction perc of the path's length, the path running from start through the waypoints
        // as straight segments (CatmullRom paths are walked the same way here).
        public static Vector3 GetPoint(Vector3 start, Vector3[] waypoints, float perc)
        {
            float length = 0f;
            Vector3 prev = start;
            foreach (Vector3 p in waypoints)
            {
                length += (p - prev).magnitude;
                prev = p;
            }
            float left = perc * length;
            prev = start;
            foreach (Vector3 p in waypoints)
            {
                float seg = (p - prev).magnitude;
                if (seg > 0f && left <= seg)
                    return prev + (p - prev) * (left / seg);
                left -= seg;
                prev = p;
            }
            return waypoints.Length > 0 ? waypoints[waypoints.Length - 1] : start;
        }
    }
}
