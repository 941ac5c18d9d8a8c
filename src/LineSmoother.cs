/*
 * Densifies a polyline by fitting one AnimationCurve per axis through the points, keyed by point
 * index, and sampling extra points between neighbours so gaps shrink to roughly segmentSize. The
 * array and List overloads run the same steps and return every input point in order with the
 * samples inserted between them; empty input gives an empty result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LineSmoother : MonoBehaviour
{
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize)
    {
        AnimationCurve curveX = new AnimationCurve();
        AnimationCurve curveY = new AnimationCurve();
        AnimationCurve curveZ = new AnimationCurve();

        Keyframe[] keyframesX = new Keyframe[inputPoints.Length];
        Keyframe[] keyframesY = new Keyframe[inputPoints.Length];
        Keyframe[] keyframesZ = new Keyframe[inputPoints.Length];

        for (int i = 0; i < inputPoints.Length; ++i)
        {
            // Time is the point index, so segment i spans curve times i to i + 1 whatever its
            // length.
            keyframesX[i] = new Keyframe(i, inputPoints[i].x);
            keyframesY[i] = new Keyframe(i, inputPoints[i].y);
            keyframesZ[i] = new Keyframe(i, inputPoints[i].z);
        }

        curveX.keys = keyframesX;
        curveY.keys = keyframesY;
        curveZ.keys = keyframesZ;

        for (int i = 0; i < inputPoints.Length; ++i)
        {
            // Equal in and out tangents at each key keep the curve free of corners at the input
            // points.
            curveX.SmoothTangents(i, 0.0f);
            curveY.SmoothTangents(i, 0.0f);
            curveZ.SmoothTangents(i, 0.0f);
        }

        List<Vector3> smoothedLine = new List<Vector3>();

        for (int i = 0; i < inputPoints.Length; ++i)
        {
            smoothedLine.Add(inputPoints[i]);

            if (i + 1 < inputPoints.Length)
            {
                float distance = Vector3.Distance(inputPoints[i], inputPoints[i + 1]);

                // j is the gap divided by segmentSize, truncated, and k runs 1 to j - 1: a 35 long
                // gap with segmentSize 10 gives j = 3 and samples at i + 1/3 and i + 2/3; gaps
                // shorter than twice segmentSize get no samples.
                for (int j = (int)(distance / segmentSize), k = 1;
                         j > k; ++k)
                {
                    // k / j + i is the curve time, e.g. 2/3 + 4 = 4.667 on the fifth segment.
                    float curveValue = (float)k / (float)j + i;
                    Vector3 newPoint = new Vector3(
                            curveX.Evaluate(curveValue),
                            curveY.Evaluate(curveValue),
                            curveZ.Evaluate(curveValue));

                    smoothedLine.Add(newPoint);
                }
            }
        }

        return smoothedLine.ToArray();
    }

    public static List<Vector3> SmoothLine(List<Vector3> inputPoints, float segmentSize)
    {
        AnimationCurve curveX = new AnimationCurve();
        AnimationCurve curveY = new AnimationCurve();
        AnimationCurve curveZ = new AnimationCurve();

        Keyframe[] keyframesX = new Keyframe[inputPoints.Count];
        Keyframe[] keyframesY = new Keyframe[inputPoints.Count];
        Keyframe[] keyframesZ = new Keyframe[inputPoints.Count];

        for (int i = 0; i < inputPoints.Count; ++i)
        {
            keyframesX[i] = new Keyframe(i, inputPoints[i].x);
            keyframesY[i] = new Keyframe(i, inputPoints[i].y);
            keyframesZ[i] = new Keyframe(i, inputPoints[i].z);
        }

        curveX.keys = keyframesX;
        curveY.keys = keyframesY;
        curveZ.keys = keyframesZ;

        for (int i = 0; i < inputPoints.Count; ++i)
        {
            curveX.SmoothTangents(i, 0.0f);
            curveY.SmoothTangents(i, 0.0f);
            curveZ.SmoothTangents(i, 0.0f);
        }

        List<Vector3> smoothedLine = new List<Vector3>();

        for (int i = 0; i < inputPoints.Count; ++i)
        {
            smoothedLine.Add(inputPoints[i]);

            if (i + 1 < inputPoints.Count)
            {
                float distance = Vector3.Distance(inputPoints[i], inputPoints[i + 1]);

                // Same sampling as the array overload; only the container types differ.
                for (int j = (int)(distance / segmentSize), k = 1;
                         j > k; ++k)
                {
                    float curveValue = (float)k / (float)j + i;
                    Vector3 newPoint = new Vector3(
                            curveX.Evaluate(curveValue),
                            curveY.Evaluate(curveValue),
                            curveZ.Evaluate(curveValue));

                    smoothedLine.Add(newPoint);
                }
            }
        }

        return smoothedLine;
    }
}
