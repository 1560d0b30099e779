/*
 * Holds a polyline of local 2D points, which Point turns into world space through the transform,
 * and answers nearest-point and remaining-length queries. Instance finds and caches a scene object
 * on first use. The private GetClosestPoint finds the nearest point over all segments.
 * CalculateDistance adds the gap from that point to the segment's end vertex, plus the lengths of
 * every later segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelPath : MonoBehaviour
{
    public static LevelPath Instance {
        get {
            if (_instance == null)
            {
                // The search runs again only while the cached reference is null.
                _instance = FindObjectOfType<LevelPath>();
            }

            return _instance;
        }
    }

    [NonSerialized] private static LevelPath _instance;

    [SerializeField] private List<Vector2> points = new List<Vector2>();

    private Vector3 Point(int index)
    {
        return transform.TransformPoint(points[index]);
    }

    private void GetClosestPoint(Vector3 from, out int index, out Vector3 closestPoint)
    {
        // With no points, index stays -1 and the closest point is from itself.
        index = -1;
        closestPoint = from;

        if (points.Count <= 0)
        {
            return;
        }
        // With one point the loop below never runs, so point 0 is the result.
        if (points.Count == 1)
        {
            index = 0;
            closestPoint = Point(0);
        }

        float closestDistance = float.PositiveInfinity;

        for (int q = 1; q < points.Count; ++q)
        {
            var a = Point(q - 1);
            var b = Point(q);

            Vector3 n = b - a;
            Vector3 m = from - a;
            Vector3 u = n.normalized;
            float projection = Vector3.Dot(m, u);

            float distance;
            Vector3 pointProjection;
            // The projection counts only strictly inside the segment; otherwise the nearer
            // endpoint is used. For a=(0,0), b=(4,0), from=(1,3), the projection is 1, giving
            // (1,0) at distance 3.
            if (projection > 0.0f && projection < n.magnitude)
            {
                pointProjection = a + projection * u;
                distance = Vector3.Distance(from, pointProjection);
            }
            else
            {
                float distanceA = Vector3.Distance(from, a);
                float distanceB = Vector3.Distance(from, b);
                distance = Mathf.Min(distanceA, distanceB);
                pointProjection = distanceA < distanceB ? a : b;
            }

            // Strict comparison lets the earlier segment win ties; index records the segment's end
            // vertex.
            if (distance < closestDistance)
            {
                index = q;
                closestPoint = pointProjection;
                closestDistance = distance;
            }
        }
    }

    public void CalculateDistance(Vector3 from, out float distance, out Vector3 closestPoint)
    {
        GetClosestPoint(from, out int index, out closestPoint);
        // For points (0,0),(4,0),(4,3) and from=(1,3), the closest point is (1,0) on segment 1,
        // giving 3 to (4,0) plus 3 for the last segment, so 6.
        distance = Vector3.Distance(closestPoint, Point(index));

        for (int i = index + 1; i < points.Count; ++i)
        {
            distance += Vector3.Distance(Point(i - 1), Point(i));
        }
    }

    public Vector3 GetClosestPoint(Vector3 from)
    {
        GetClosestPoint(from, out _, out Vector3 point);
        return point;
    }

    public float DistanceToFinish(Vector3 from)
    {
        CalculateDistance(from, out float distance, out _);
        return distance;
    }

    public Vector3 Start => points.Count > 0
        ? Point(0)
        : Vector3.zero;

    public Vector3 End => points.Count > 0
        ? Point(points.Count - 1)
        : Vector3.zero;
}
