/*
 * A scene node in a directed path graph: each waypoint lists its incoming and outgoing neighbours
 * and belongs to an owner Path whose Root is where the graph starts. Roots, tails, forks, merges
 * and crimped points split the graph into curve runs, which GetCurvePoints smooths and caches and
 * Route turns into polylines. The static editing operations create, delete, insert, merge, fork
 * and cut waypoints, and they update both ends of each link they change. When the owner's root is
 * destroyed, the root role passes to a replacement. CalculateRoute walks forward from a waypoint
 * and adds a Route to the path each time the walk reaches a tail.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Waypoint : MonoBehaviour
{
    /// <summary>
    /// Links are stored on both ends: if A lists B as outgoing, B lists A as incoming, and the
    /// static operations below keep the two lists matching.
    /// </summary>
    [SerializeField]
    private List<Waypoint> incoming = new List<Waypoint>();
    [SerializeField]
    private List<Waypoint> outgoing = new List<Waypoint>();

    /// <summary>
    /// Cached result of GetCurvePoints; it is kept until forceRecalculate is passed, even if
    /// waypoints move.
    /// </summary>
    [SerializeField]
    private Vector3[] curvePoints;

    /// <summary>
    /// Forces a curve break here, even on a waypoint with one incoming and one outgoing link.
    /// </summary>
    public bool isCrimp;

    public Path Owner;

    public List<Waypoint> Incoming
    {
        get
        {
            // Destroyed neighbours compare equal to null in Unity and are pruned on every read.
            // The live list is returned, so a caller's changes modify this waypoint.
            incoming.RemoveAll(item => item == null);
            return incoming;
        }
    }

    public List<Waypoint> Outgoing
    {
        get
        {
            outgoing.RemoveAll(item => item == null);
            return outgoing;
        }
    }

    void Start()
    {
        // Hides the sphere mesh once play starts.
        GetComponent<Renderer>().enabled = false;
    }

    public Waypoint Prev
    {
        // Follows only the first incoming link, so at a merge Prev ignores the other links.
        get { return isRoot ? null : Incoming[0]; }
    }

    public Waypoint Next
    {
        get { return isTail ? null : Outgoing[0]; }
    }

    public Waypoint RandomNext
    {
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count - 1
        // can be picked.
        get { return isTail ? null : Outgoing[UnityEngine.Random.Range(0, Outgoing.Count)]; }
    }

    /// <summary>
    /// Follows Next, the first outgoing link, until it reaches a curve end; a tail or a fork stops
    /// it.
    /// </summary>
    public Waypoint EndOfCurve
    {
        get
        {
            Waypoint current = this;

            while (!current.isCurveEndPoint)
            {
                current = current.Next;
            }

            return current;
        }
    }

    public bool isRoot
    {
        get { return Incoming.Count == 0; }
    }

    public bool isTail
    {
        get { return Outgoing.Count == 0; }
    }

    public bool isFork
    {
        get { return Outgoing.Count > 1; }
    }

    public bool isMerge
    {
        get { return Incoming.Count > 1; }
    }

    /// <summary>
    /// A curve runs from a start to the next end. Roots, forks, merges and crimps begin a curve,
    /// and tails, forks, merges and crimps end one.
    /// </summary>
    public bool isCurveStartPoint
    {
        get { return isRoot || isFork || isMerge || isCrimp; }
    }

    public bool isCurveEndPoint
    {
        get { return isTail || isFork || isMerge || isCrimp; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Vector3 Tangent
    {
        // Horizontal perpendicular to Direction: forward (0,0,1) crossed with up gives (-1,0,0).
        get { return Vector3.Cross(Direction, Vector3.up); }
    }

    public Vector3 Direction
    {
        // Uses the link from the first incoming neighbour. A root uses its first outgoing link
        // instead, and a waypoint with no links faces forward.
        get
        {
            if (isRoot)
            {
                if (isTail)
                {
                    return Vector3.forward;
                }

                return (Outgoing[0].Position - Position).normalized;
            }

            return (Position - Incoming[0].Position).normalized;
        }
    }

    private void AddIn(List<Waypoint> newWaypoints)
    {
        foreach (Waypoint newWaypoint in newWaypoints)
        {
            AddIn(newWaypoint);
        }
    }

    private void AddOut(List<Waypoint> newWaypoints)
    {
        foreach (Waypoint newWaypoint in newWaypoints)
        {
            AddOut(newWaypoint);
        }
    }

    /// <summary>
    /// Adds only this side of a link; the caller must add the matching entry on the other waypoint.
    /// </summary>
    public void AddIn(Waypoint newWaypoint)
    {
        if (!Incoming.Contains(newWaypoint))
        {
            Incoming.Add(newWaypoint);
        }
    }

    public void AddOut(Waypoint newWaypoint)
    {
        if (!Outgoing.Contains(newWaypoint))
        {
            Outgoing.Add(newWaypoint);
        }
    }

    private void RemoveIn(Waypoint waypoint)
    {
        if (Incoming.Contains(waypoint))
        {
            Incoming.Remove(waypoint);
        }
    }

    private void RemoveOut(Waypoint waypoint)
    {
        if (Outgoing.Contains(waypoint))
        {
            Outgoing.Remove(waypoint);
        }
    }

    public void CalculateRoute(Path path)
    {
        Route inRoute = new Route();

        CalculateRoute(path, inRoute);
    }

    /// <summary>
    /// Depth-first walk that appends this waypoint and follows each outgoing link not yet walked in
    /// this route, which stops loops. At a fork each branch gets its own copy so the routes
    /// diverge; otherwise the same route is extended. Finished routes are appended to path.Routes,
    /// which is never cleared here.
    /// </summary>
    private void CalculateRoute(Path path, Route route)
    {
        route.Waypoints.Add(this);

        foreach (Waypoint outgoing in Outgoing)
        {
            if (isFork)
            {
                if (!route.InRoute(this, outgoing))
                {
                    outgoing.CalculateRoute(path, Route.Copy(route));
                }
            }
            else if (!route.InRoute(this, outgoing))
            {
                outgoing.CalculateRoute(path, route);
            }
        }

        if (isTail)
        {
            path.Routes.Add(route);
        }

        return;
    }

    public Vector3[] GetCurvePoints(Waypoint curveStart, bool forceRecalculate = false)
    {
        // The cache belongs to this waypoint whatever curveStart is passed; forceRecalculate
        // rebuilds it.
        if (forceRecalculate) curvePoints = null;

        if (curvePoints == null)
        {
            List<Vector3> pathData = new List<Vector3>();

            Waypoint current;

            // The control points are the curve start, this waypoint, then each waypoint reached
            // through Next up to and including the curve end.
            pathData.Add(curveStart.Position);
            pathData.Add(Position);

            current = this;

            while (!current.isCurveEndPoint)
            {
                pathData.Add(current.Position);

                current = current.Next;
            }

            pathData.Add(current.Position);

            curvePoints = Curver.MakeSmoothCurve(pathData.ToArray(), PathManager.Instance.smoothness);
        }

        return curvePoints;
    }

    public static Waypoint CreateWaypoint(Path owner)
    {
        return CreateWaypoint(PathManager.Instance.GetWaypointName(), owner);
    }

    public static Waypoint CreateWaypoint(string name, Path owner)
    {
        GameObject newWaypoint = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        newWaypoint.name = name;

        if (owner != null)
        {
            newWaypoint.transform.parent = owner.transform;
        }

        // Placed at the owner's origin, or at the world origin when there is no owner; callers
        // reposition it afterwards.
        newWaypoint.transform.localPosition = Vector3.zero;
        newWaypoint.transform.localScale = Vector3.one*0.5f;

        // DestroyImmediate removes the collider before this method returns.
        DestroyImmediate(newWaypoint.GetComponent<Collider>());

        Waypoint waypoint = newWaypoint.AddComponent<Waypoint>();
        waypoint.Owner = owner;
        return waypoint;
    }

    /// <summary>
    /// Links every incoming neighbour to every outgoing one, then destroys the waypoint. Example:
    /// deleting B from A-&gt;B-&gt;C leaves A-&gt;C and returns A. A deleted root returns its first
    /// outgoing neighbour, which becomes the owner's Root; a waypoint with no links returns null.
    /// </summary>
    public static Waypoint Delete(Waypoint other)
    {
        Waypoint foundWaypoint = other.Prev;

        if (foundWaypoint == null)
        {
            foundWaypoint = other.Next;
        }

        foreach (Waypoint incoming in other.Incoming)
        {
            incoming.RemoveOut(other);
            incoming.AddOut(other.Outgoing);
        }

        foreach (Waypoint outgoing in other.Outgoing)
        {
            outgoing.RemoveIn(other);
            outgoing.AddIn(other.Incoming);
        }

        ReplaceWaypoint(other, foundWaypoint);

        return foundWaypoint;
    }

    /// <summary>
    /// For a root, the new waypoint becomes the owner's Root at the owner's origin. The old root
    /// moves to the midpoint toward Next, or defaultSpacing ahead along Direction if it has no
    /// links. Otherwise every incoming link is split by a new waypoint placed between the two ends.
    /// Returns the last waypoint created.
    /// </summary>
    public static Waypoint InsertBefore(Waypoint other, int defaultSpacing = 5)
    {
        Waypoint foundWaypoint = null;

        List<Waypoint> newWaypoints = new List<Waypoint>();

        if (other.isRoot)
        {
            Waypoint newPoint = CreateWaypoint(other.Owner);

            foundWaypoint = newPoint;

            if (other.isTail)
            {
                other.Position = other.Position + other.Direction*defaultSpacing;
            }
            else
            {
                other.Position = PathHelpers.Midpoint(other.Position, other.Next.Position);
            }

            newWaypoints.Add(newPoint);

            newPoint.Owner = other.Owner;
            newPoint.Owner.Root = newPoint;
        }
        else
        {
            foreach (Waypoint incoming in other.Incoming)
            {
                Waypoint newPoint = CreateWaypoint(other.Owner);

                foundWaypoint = newPoint;

                newPoint.Position = PathHelpers.Midpoint(other.Position, incoming.Position);
                incoming.RemoveOut(other);
                incoming.AddOut(newPoint);
                newPoint.AddIn(incoming);
                newWaypoints.Add(newPoint);
            }
        }

        // The old incoming links are replaced by the new waypoints, keeping each split link
        // recorded on both ends.
        other.Incoming.Clear();
        other.AddIn(newWaypoints);

        foreach (Waypoint newWaypoint in newWaypoints)
        {
            newWaypoint.AddOut(other);
        }

        return foundWaypoint;
    }

    /// <summary>
    /// A tail gets one new waypoint defaultSpacing units along Direction; otherwise every outgoing
    /// link is split. Example: a tail at (0,0,0) facing forward with spacing 5 gets a new waypoint
    /// at (0,0,5).
    /// </summary>
    public static Waypoint InsertAfter(Waypoint other, int defaultSpacing = 5)
    {
        Waypoint foundWaypoint = null;

        List<Waypoint> newWaypoints = new List<Waypoint>();

        if (other.isTail)
        {
            Waypoint newPoint = CreateWaypoint(other.Owner);
            foundWaypoint = newPoint;
            newPoint.Position = other.Position + other.Direction*defaultSpacing;
            newWaypoints.Add(newPoint);
        }
        else
        {
            foreach (Waypoint outgoing in other.Outgoing)
            {
                Waypoint newPoint = CreateWaypoint(other.Owner);
                foundWaypoint = newPoint;
                newPoint.Position = PathHelpers.Midpoint(other.Position, outgoing.Position);
                outgoing.RemoveIn(other);
                outgoing.AddIn(newPoint);
                newPoint.AddOut(outgoing);
                newWaypoints.Add(newPoint);
            }
        }

        other.Outgoing.Clear();
        other.AddOut(newWaypoints);

        foreach (Waypoint newWaypoint in newWaypoints)
        {
            newWaypoint.AddIn(other);
        }

        return foundWaypoint;
    }

    /// <summary>
    /// The new waypoint sits between a and b and takes the union of their links. Neighbours are
    /// pointed at it before both originals are destroyed, and the root role passes to it if either
    /// was the owner's Root.
    /// </summary>
    public static Waypoint Merge(Waypoint a, Waypoint b)
    {
        Waypoint newPoint = CreateWaypoint(a.Owner);

        newPoint.Position = PathHelpers.Midpoint(a.Position, b.Position);

        newPoint.AddIn(a.Incoming);
        newPoint.AddIn(b.Incoming);
        newPoint.AddOut(b.Outgoing);
        newPoint.AddOut(a.Outgoing);

        foreach (Waypoint incoming in newPoint.Incoming)
        {
            incoming.RemoveOut(a);
            incoming.RemoveOut(b);
            incoming.AddOut(newPoint);
        }

        // a and b are in these lists when they were linked to each other; removing them leaves no
        // link to the waypoints about to be destroyed.
        newPoint.RemoveIn(a);
        newPoint.RemoveIn(b);

        foreach (Waypoint outgoing in newPoint.Outgoing)
        {
            outgoing.RemoveIn(a);
            outgoing.RemoveIn(b);
            outgoing.AddIn(newPoint);
        }

        newPoint.RemoveOut(a);
        newPoint.RemoveOut(b);

        ReplaceWaypoint(a, newPoint);
        ReplaceWaypoint(b, newPoint);

        return newPoint;
    }

    /// <summary>
    /// Each new branch is pushed sideways by Tangent times the current outgoing count, so repeated
    /// forks fan out. Example: spacing 5, facing forward, one existing outgoing link gives (0,0,5)
    /// + (-5,0,0) = (-5,0,5) from this waypoint.
    /// </summary>
    public static Waypoint Fork(Waypoint other, int defaultSpacing = 5)
    {
        Waypoint newPoint = CreateWaypoint(other.Owner);

        newPoint.Position = other.Position + other.Direction*defaultSpacing
                            + other.Tangent * other.Outgoing.Count * defaultSpacing;

        other.AddOut(newPoint);
        newPoint.AddIn(other);

        return newPoint;
    }

    /// <summary>
    /// Cuts every incoming link on both ends; the waypoint then has no incoming links, but the
    /// owner's Root is not changed.
    /// </summary>
    public static void BreakBefore(Waypoint other)
    {
        foreach (Waypoint incoming in other.Incoming)
        {
            incoming.RemoveOut(other);
        }

        other.Incoming.Clear();
    }

    public static void BreakAfter(Waypoint other)
    {
        foreach (Waypoint outgoing in other.Outgoing)
        {
            outgoing.RemoveIn(other);
        }

        other.Outgoing.Clear();
    }

    /// <summary>
    /// The owner's Root passes to newPoint only when oldPoint has no incoming links, is the owner's
    /// current Root, and a replacement is given; in every case oldPoint's GameObject is destroyed
    /// immediately.
    /// </summary>
    public static void ReplaceWaypoint(Waypoint oldPoint, Waypoint newPoint)
    {
        if (oldPoint.isRoot && oldPoint.Owner.Root == oldPoint && newPoint != null)
        {
            newPoint.Owner = oldPoint.Owner;
            newPoint.Owner.Root = newPoint;
        }

        DestroyImmediate(oldPoint.gameObject);
    }
}
