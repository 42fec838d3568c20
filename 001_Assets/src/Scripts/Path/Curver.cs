using System.Collections.Generic;
using UnityEngine;

public static class Curver {
    public static Vector3[] MakeSmoothCurve(this Vector3[] arrayToCurve, float smoothness)
    {
        if (smoothness < 1.0f) return arrayToCurve;
        int curvedLength = 0;
        int pointsLength = 0;
        pointsLength = arrayToCurve.Length;


        curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
        List<Vector3> curve = new List<Vector3>(curvedLength);

        float t = 0.0f;
        List<Vector3> pointsList;
        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++)
        {
            t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);
            pointsList = new List<Vector3>(arrayToCurve);
            for (int j = pointsLength - 1; j > 0; j--)
            {
                for (int i = 0; i < j; i++)
                {
                    pointsList[i] = (1 - t) * pointsList[i] + t * pointsList[i + 1];
                }
            }

            curve.Add(pointsList[0]);

        }
        return curve.ToArray();
    }
}
