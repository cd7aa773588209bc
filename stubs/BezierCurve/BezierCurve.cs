// Stand-in for the asset-store BezierCurve script (not its author's code), written from its callers (StageControl, CameraManager, MoveObjectOnBezierCurve).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A curve of cubic Bézier segments through its points, in the curve object's local space.</summary>
public class BezierCurve : MonoBehaviour
{
    [Serializable]
    public class BezierPoint
    {
        public Vector3 position;
        public Vector3 handleIn;   // relative to position
        public Vector3 handleOut;  // relative to position
    }

    public List<BezierPoint> points = new List<BezierPoint>();

    /// <summary>The point at phase t (0..1) along the curve's length, measured with `precision` samples per segment; rotation looks along the curve.</summary>
    public Vector3 EvaluatePositionOnCurve(float t, out Vector3 normal, out Quaternion rotation, int precision = 10)
    {
        int segments = points.Count - 1;
        if (segments < 1)
        {
            rotation = transform.rotation;
            normal = rotation * Vector3.up;
            return points.Count == 1 ? transform.TransformPoint(points[0].position) : transform.position;
        }

        t = Mathf.Clamp01(t);
        int steps = Mathf.Max(1, precision);
        var lengths = new float[segments * steps + 1];
        Vector3 previous = PointOnSegment(0, 0f);
        for (int i = 1; i < lengths.Length; i++)
        {
            Vector3 p = PointOnSegment((i - 1) / steps, (float)((i - 1) % steps + 1) / steps);
            lengths[i] = lengths[i - 1] + Vector3.Distance(previous, p);
            previous = p;
        }

        float total = lengths[lengths.Length - 1];
        float sample = t * (lengths.Length - 1);
        if (total > 0f)
        {
            float target = t * total;
            int i = 1;
            while (i < lengths.Length - 1 && lengths[i] < target) i++;
            float span = lengths[i] - lengths[i - 1];
            sample = i - 1 + (span > 0f ? (target - lengths[i - 1]) / span : 0f);
        }

        int segment = Mathf.Min((int)(sample / steps), segments - 1);
        float u = Mathf.Clamp01((sample - segment * steps) / steps);

        Vector3 tangent = TangentOnSegment(segment, u);
        if (Vector3.SqrMagnitude(tangent) < 1e-10f)
            tangent = PointOnSegment(segment, 1f) - PointOnSegment(segment, 0f);
        rotation = Vector3.SqrMagnitude(tangent) < 1e-10f ? transform.rotation : Quaternion.LookRotation(tangent, transform.up);
        normal = rotation * Vector3.up;
        return PointOnSegment(segment, u);
    }

    void ControlPoints(int segment, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
    {
        BezierPoint a = points[segment], b = points[segment + 1];
        p0 = transform.TransformPoint(a.position);
        p1 = transform.TransformPoint(a.position + a.handleOut);
        p2 = transform.TransformPoint(b.position + b.handleIn);
        p3 = transform.TransformPoint(b.position);
    }

    Vector3 PointOnSegment(int segment, float u)
    {
        Vector3 p0, p1, p2, p3;
        ControlPoints(segment, out p0, out p1, out p2, out p3);
        float v = 1f - u;
        return v * v * v * p0 + 3f * v * v * u * p1 + 3f * v * u * u * p2 + u * u * u * p3;
    }

    Vector3 TangentOnSegment(int segment, float u)
    {
        Vector3 p0, p1, p2, p3;
        ControlPoints(segment, out p0, out p1, out p2, out p3);
        float v = 1f - u;
        return 3f * v * v * (p1 - p0) + 6f * v * u * (p2 - p1) + 3f * u * u * (p3 - p2);
    }
}
