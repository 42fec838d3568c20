/*
 * Keeps the scene's list of paths, gives paths and waypoints generated names, and writes and reads
 * the whole path network as XML. Saving builds a Content element with two lists. The Paths list
 * holds one element per path with its position and root waypoint name. The Waypoints list is
 * filled by walking each path's outgoing links from its root, and each waypoint records its owner
 * and its incoming and outgoing neighbours by name. Loading reads the same file in four passes:
 * create paths, create waypoints under owners looked up by name, set each path's root, then
 * restore each waypoint's links, since links can name objects created by later elements.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

public class PathManager : Singleton<PathManager>
{
    /// <summary>
    /// Passed to Curver.MakeSmoothCurve by Waypoint.GetCurvePoints whenever a curve run is built.
    /// </summary>
    public int smoothness = 5;
    public bool showWaypointLabels;
    public bool showDistanceLabels;
    public bool showStartEndLabels = true;
    public bool showLinearPath;
    public bool showCurvedPath = true;
    public bool showArrows = true;
    public bool autoInsertWaypoints = true;

    public List<Path> Paths = new List<Path>();

    /// <summary>
    /// Waypoints already written during the current save; both serialize passes reset it, and
    /// SaveWaypoints checks it so a waypoint reached by several paths or around a loop is written
    /// once.
    /// </summary>
    private List<Waypoint> serializedWaypoints = new List<Waypoint>();

    private int pathCount;
    /// <summary>
    /// Next index that GetWaypointName turns into a letter name; only RenameWaypoints resets it to
    /// 0.
    /// </summary>
    private int waypointCount;

    public void RenamePaths()
    {
        // Rebuilds Paths from the scene rather than renaming in place, so numbering restarts at
        // Path0 in the order FindObjectsOfType returns them.
        pathCount = 0;

        Paths.Clear();

        foreach (Path path in FindObjectsOfType<Path>())
        {
            path.name = "Path" + pathCount++;
            Paths.Add(path);
        }
    }

    public void RenameWaypoints()
    {
        // Restarting at 0 makes the first waypoint found "A" again, with the rest following
        // FindObjectsOfType order.
        waypointCount = 0;

        foreach (Waypoint waypoint in FindObjectsOfType<Waypoint>())
        {
            waypoint.name = GetWaypointName();
        }
    }

    public string GetWaypointName()
    {
        string waypointName = string.Empty;

        // Post-increment means every call uses up one index, even if the caller discards the name.
        int count = waypointCount++;

        // Subtracting 26 keeps count % 26 unchanged, so the name is one letter repeated once per
        // full 26 plus once more: 0 gives "A", 25 gives "Z", 26 gives "AA", 27 gives "BB", 52
        // gives "AAA".
        for (; count >= 26; count -= 26)
        {
            waypointName += (char) (65 + count%26);
        }

        waypointName += (char) (65 + count%26);

        return waypointName;
    }

    /// <summary>
    /// Registers a path at most once; a path already listed is left where it is.
    /// </summary>
    public void Ensure(Path path)
    {
        if (!Paths.Contains(path))
        {
            Paths.Add(path);
        }
    }

    /// <summary>
    /// Builds an empty GameObject carrying a Path and adds it to the singleton's list, so Instance
    /// must be available when this runs.
    /// </summary>
    public static Path CreatePath(string name, Transform parent, Vector3 position)
    {
        GameObject newPath = new GameObject(name);
        newPath.transform.parent = parent;
        newPath.transform.position = position;

        Path path = newPath.AddComponent<Path>();

        Instance.Paths.Add(path);

        return path;
    }

    public static Path LoadPath(XElement node, Transform parent)
    {
        // Invariant culture matches the ToString calls used when saving, so the decimal separator
        // round-trips regardless of the machine's locale.
        float x = float.Parse(node.Attribute("posX").Value, CultureInfo.InvariantCulture);
        float y = float.Parse(node.Attribute("posY").Value, CultureInfo.InvariantCulture);
        float z = float.Parse(node.Attribute("posZ").Value, CultureInfo.InvariantCulture);

        Vector3 position = new Vector3(x, y, z);

        // A missing name, posX, posY or posZ attribute makes .Value throw a
        // NullReferenceException, because Attribute returns null.
        return PathManager.CreatePath(node.Attribute("name").Value, parent, position);
    }

    public static void LinkPath(XElement node)
    {
        string pathName = node.Attribute("name").Value;
        Path path = PathHelpers.FindObject<Path>(pathName);

        // Runs only after every waypoint exists, so the root named here can be found.
        string waypointName = node.Attribute("root").Value;
        path.Root = PathHelpers.FindObject<Waypoint>(waypointName);
    }

    public static Waypoint LoadWaypoint(XElement node)
    {
        string name = node.Attribute("name").Value;
        string ownerName = node.Attribute("owner").Value;

        // The owning path must already have been created by LoadPath for the lookup by name to
        // find it.
        Waypoint waypoint = Waypoint.CreateWaypoint(name, PathHelpers.FindObject<Path>(ownerName));

        float x = float.Parse(node.Attribute("posX").Value, CultureInfo.InvariantCulture);
        float y = float.Parse(node.Attribute("posY").Value, CultureInfo.InvariantCulture);
        float z = float.Parse(node.Attribute("posZ").Value, CultureInfo.InvariantCulture);

        waypoint.Position = new Vector3(x, y, z);

        // Reset first so a missing isCrimp attribute means false; bool.TryParse also writes false
        // when the text is not true or false in any casing.
        waypoint.isCrimp = false;

        if (node.Attribute("isCrimp") != null)
        {
            bool.TryParse(node.Attribute("isCrimp").Value, out waypoint.isCrimp);
        }

        return waypoint;
    }

    public static void LinkWaypoint(XElement node)
    {
        string name = node.Attribute("name").Value;
        Waypoint waypoint = PathHelpers.FindObject<Waypoint>(name);

        // Child elements other than Incoming and Outgoing are ignored, and AddIn and AddOut skip
        // neighbours already listed, so repeated children add nothing.
        IEnumerator<XElement> xElements = node.Elements().GetEnumerator();

        while (xElements.MoveNext())
        {
            XElement nextNode = xElements.Current;

            string waypointName = nextNode.Attribute("name").Value;

            if (nextNode.Name == "Incoming")
            {
                waypoint.AddIn(PathHelpers.FindObject<Waypoint>(waypointName));
            }
            else if (nextNode.Name == "Outgoing")
            {
                waypoint.AddOut(PathHelpers.FindObject<Waypoint>(waypointName));
            }
        }
    }

    public void Load(string fileName)
    {
        XDocument xDocument = XDocument.Load(fileName);

        // Only the list is cleared; objects already in the scene stay, and CreatePath adds each
        // path from the file to Paths again.
        Paths.Clear();

        // Paths are created first because creating a waypoint looks up its owner path by name.
        XElement root = xDocument.Element("Content").Element("Paths");

        IEnumerator<XElement> elements = root.Elements().GetEnumerator();

        while (elements.MoveNext())
        {
            LoadPath(elements.Current, null);
        }

        elements = xDocument.Element("Content").Element("Waypoints").Elements().GetEnumerator();

        while (elements.MoveNext())
        {
            LoadWaypoint(elements.Current);
        }

        // Linking waits until every path and waypoint exists, since a root or neighbour can be
        // named before its own element appears.
        elements = xDocument.Element("Content").Element("Paths").Elements().GetEnumerator();

        while (elements.MoveNext())
        {
            LinkPath(elements.Current);
        }

        elements = xDocument.Element("Content").Element("Waypoints").Elements().GetEnumerator();

        while (elements.MoveNext())
        {
            LinkWaypoint(elements.Current);
        }
    }

    public void Save(string fileName)
    {
        XDocument xDocument = new XDocument();

        XElement content = new XElement("Content");
        xDocument.Add(content);

        content.Add(SerializePaths());
        content.Add(SerializeWaypoints());

        xDocument.Save(fileName);
    }

    public XElement SerializePaths()
    {
        XElement pathRoot = new XElement("Paths");

        // Paths destroyed in the scene compare equal to null under Unity's rules and are dropped
        // before writing.
        Paths.RemoveAll(item => item == null);

        serializedWaypoints.Clear();

        foreach (Path path in Paths)
        {
            pathRoot.Add(SerializePath(path));
        }

        return pathRoot;
    }

    public XElement SerializePath(Path path)
    {
        // Reads path.Root.name, so every listed path needs a root at save time.
        XElement pathElement = new XElement("Path",
            new XAttribute("name", path.name),
            new XAttribute("root", path.Root.name),
            new XAttribute("posX", path.transform.position.x.ToString(CultureInfo.InvariantCulture)),
            new XAttribute("posY", path.transform.position.y.ToString(CultureInfo.InvariantCulture)),
            new XAttribute("posZ", path.transform.position.z.ToString(CultureInfo.InvariantCulture)));

        return pathElement;
    }

    public XElement SerializeWaypoints()
    {
        XElement waypointRoot = new XElement("Waypoints");

        Paths.RemoveAll(item => item == null);

        serializedWaypoints.Clear();

        // A waypoint is written only if it can be reached from some path's root through outgoing
        // links.
        foreach (Path loopPath in Paths)
        {
            SaveWaypoints(waypointRoot, loopPath.Root);
        }

        return waypointRoot;
    }

    private void SaveWaypoints(XElement waypointsRoot, Waypoint waypoint)
    {
        // This visited check stops cycles and shared branches from recursing forever or writing a
        // waypoint twice.
        if (serializedWaypoints.Contains(waypoint)) return;

        serializedWaypoints.Add(waypoint);

        XElement waypointElement = SerializeWaypoint(waypoint);

        waypointsRoot.Add(waypointElement);

        foreach (Waypoint loopWaypoint in waypoint.Outgoing)
        {
            SaveWaypoints(waypointsRoot, loopWaypoint);
        }
    }

    private static XElement SerializeWaypoint(Waypoint waypoint)
    {
        // LoadWaypoint uses the owner name to find the parent path; bool.ToString writes isCrimp
        // as "True" or "False", which TryParse reads back.
        XElement waypointElement = new XElement("Waypoint",
            new XAttribute("name", waypoint.name),
            new XAttribute("posX", waypoint.Position.x.ToString(CultureInfo.InvariantCulture)),
            new XAttribute("posY", waypoint.Position.y.ToString(CultureInfo.InvariantCulture)),
            new XAttribute("posZ", waypoint.Position.z.ToString(CultureInfo.InvariantCulture)),
            new XAttribute("isCrimp", waypoint.isCrimp.ToString()),
            new XAttribute("owner", waypoint.Owner.name));

        // Both link directions are stored on every waypoint, so LinkWaypoint can restore each
        // waypoint's lists from its own element alone.
        foreach (Waypoint incoming in waypoint.Incoming)
        {
            XElement waypointIn = new XElement("Incoming", new XAttribute("name", incoming.name));
            waypointElement.Add(waypointIn);
        }

        foreach (Waypoint outgoing in waypoint.Outgoing)
        {
            XElement waypontOut = new XElement("Outgoing", new XAttribute("name", outgoing.name));
            waypointElement.Add(waypontOut);
        }

        return waypointElement;
    }

}
