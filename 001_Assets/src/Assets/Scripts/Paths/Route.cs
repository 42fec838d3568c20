/*
 * Holds one ordered run of waypoints and turns it into a polyline that can be sampled by length.
 * Recalculate builds the point list, replacing each run between curve breaks with smoothed points
 * from Waypoint.GetCurvePoints, and caches every segment length and their total. Distance and
 * PositionOnRoute build that cache on first use, and PositionOnRoute maps a fraction of the total
 * length to a point and a heading. Waypoint.CalculateRoute uses InRoute and Copy while walking
 * branches.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Route
{
    [SerializeField]
    private Vector3[] mSmoothPathPoints;

    /// <summary>
    /// Entry i is the distance from point i to point i + 1, so there is one entry fewer than there
    /// are points.
    /// </summary>
    [SerializeField]
    private float[] mDistances;
    [SerializeField]
    private float mDistance;

    public List<Waypoint> Waypoints = new List<Waypoint>();

    public float Distance
    {
        get
        {
            if (mSmoothPathPoints == null) Recalculate();
            return mDistance;
        }
    }

    /// <summary>
    /// Must be called again after waypoints move or the list changes, because the cache does not
    /// refresh itself. Example: points (0,0,0), (3,4,0) and (3,4,5) give segment lengths 5 and 5
    /// and a total of 10.
    /// </summary>
    public void Recalculate()
    {
        mSmoothPathPoints = CalcSmoothPath();
        float resultDistance = 0;

        mDistances = new float[mSmoothPathPoints.Length - 1];

        if (mSmoothPathPoints.Length > 1)
        {
            for (int i = 0; i < mSmoothPathPoints.Length - 1; i++)
            {
                float distance = Vector3.Distance(mSmoothPathPoints[i], mSmoothPathPoints[i + 1]);
                mDistances[i] = distance;
                resultDistance += distance;
            }
        }

        mDistance = resultDistance;
    }

    /// <summary>
    /// Get position on route.
    /// </summary>
    public Vector3 PositionOnRoute(float delta, out Vector3 facingDirection)
    {
        // delta is a fraction of the total length, clamped to the range 0 to 1.
        delta = Mathf.Clamp01(delta);
        facingDirection = Vector3.forward;

        if (mSmoothPathPoints == null) Recalculate();

        if (mSmoothPathPoints.Length == 0) return Vector3.zero;

        // Example with segments 5 and 5: delta 0.75 gives 7.5. The first segment is passed whole
        // (sum 5), then 2.5 into the second gives segmentDelta 0.5, the middle of the second
        // segment, facing along it.
        float targetDistance = Distance*delta;

        float sum = 0;
        int segment = 0;
        for (; sum < targetDistance && mSmoothPathPoints.Length - 1 > segment;)
        {
            float distance = mDistances[segment];
            if (sum + distance < targetDistance)
            {
                sum += distance;
                segment++;
            }
            else
            {
                float segmentDistance = targetDistance - sum;
                float segmentDelta = segmentDistance/distance;

                facingDirection = (mSmoothPathPoints[segment + 1] - mSmoothPathPoints[segment]).normalized;

                return Vector3.Lerp(mSmoothPathPoints[segment], mSmoothPathPoints[segment + 1], segmentDelta);
            }
        }

        // Reached when delta is 0, where the loop never runs and the first point is returned with
        // a forward facing.
        return mSmoothPathPoints[segment];
    }

    /// <summary>
    /// Returns true only when a is directly followed by b, so this tests whether the link from a to
    /// b has already been walked, not whether both waypoints appear.
    /// </summary>
    public bool InRoute(Waypoint a, Waypoint b)
    {
        if (Waypoints.Count > 1)
            for (int i = 0; i < Waypoints.Count - 1; i++)
            {
                if (Waypoints[i] == a && Waypoints[i + 1] == b) return true;
            }

        return false;
    }

    private Vector3[] CalcSmoothPath()
    {
        List<Vector3> smoothPathPoints = new List<Vector3>();

        if (Waypoints.Count == 0) return null;

        for (int i = 0; i < Waypoints.Count - 1; i++)
        {
            // A curve start followed by a waypoint that does not end a curve begins a smoothed
            // run, and the waypoint after the start builds and caches that curve.
            if (Waypoints[i].isCurveStartPoint && !Waypoints[i + 1].isCurveEndPoint)
            {
                Vector3[] curvePoints = Waypoints[i + 1].GetCurvePoints(Waypoints[i], false);

                smoothPathPoints.AddRange(curvePoints);

                // Skips the waypoints the curve already covers, so the loop's next step lands on
                // the curve's end waypoint.
                while (!Waypoints[i + 1].isCurveEndPoint)
                    ++i;
            }
            else
            {
                // Plain waypoints, and curve starts directly followed by a curve end, add only
                // their own position.
                smoothPathPoints.Add(Waypoints[i].Position);
            }
        }

        // The loop stops one short of the end, so the last waypoint is added here.
        smoothPathPoints.Add(Waypoints[Waypoints.Count - 1].Position);

        return smoothPathPoints.ToArray();
    }

    /// <summary>
    /// The copy shares the same Waypoint objects with a new list and has no cached points, so it
    /// recalculates on first use.
    /// </summary>
    public static Route Copy(Route toCopy)
    {
        Route route = new Route();

        foreach (Waypoint waypoint in toCopy.Waypoints)
        {
            route.Waypoints.Add(waypoint);
        }

        return route;
    }

    public void Draw(Color color)
    {
        if (Waypoints.Count > 1)
        {
            for (int i = 0; i < Waypoints.Count - 1; i++)
            {
            }
        }
    }

    public override string ToString()
    {
        string routeText = string.Empty;

        // Removes destroyed waypoints from the route itself, not just from the text; the output
        // looks like A->B->C.
        Waypoints.RemoveAll(item => item == null);

        for (int i = 0; i < Waypoints.Count; i++)
        {
            routeText += (i > 0 ? "->" : string.Empty) + Waypoints[i].name;
        }

        return routeText;
    }
}
