/*
 * Loads, edits and writes a match as one XML document whose root "Elements" holds a "Match"
 * settings element, the camera region's XML, a "Paths" list with one path per portal plus its
 * waves, a "Waypoints" list and the point-zero pulsar position. LoadFromXml reads the text asset
 * named by the file's short name and builds a root GameObject carrying this component. It then
 * fills in the settings and camera region, the portals with their waves and waypoints, and finally
 * the pulsar. Init then spawns each portal and draws its route segments with line renderers.
 * Saving walks the scene back the other way: settings, then paths gathered from child portals,
 * then the pulsar. CreateNewPath adds a portal with a straight path to the pulsar, so the pulsar
 * must already be a child.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using System.IO;
using System;
using System.Globalization;

public class MatchManager:Singleton<MatchManager>
{
	//a more detailed version number
	//version 1 is: null
	//    2 is: + dynamic camera region and constraint region
    public const int latestVersion = 2; 
    
    /// <summary>
    /// Only joined to the file name to fill fullPathAndFileName on load; the reading itself goes
    /// through Resources.Load by short name.
    /// </summary>
    public const string matchesPath = "Assets/Matches/Resources/";
    
    /// <summary>
    /// Used both as the Resources prefab name and as the XML element name that holds the pulsar
    /// position.
    /// </summary>
    public const string PointZeroPulsarPrefabName = "PointZeroPulsar";
	public const string PulsarPrefabName = "Pulsar";
    public const string NavitaPortalPrefabName = "NavitaPortal";
    private const string NavitaPathMaterialName = "NavitaPath";

    public string shortFileName = string.Empty;
    public string fullPathAndFileName = string.Empty;
	[SerializeField] public int versionNumber;//if null, this is a version =1
	
	/// <summary>
	/// Read from the "Region" element or defaulted to 750 by 750 in LoadSettings;
	/// EnsureCameraRegion uses it only when it has to create cameraRegion.
	/// </summary>
	public SerializedRect regionDef;
	public CameraRegion missionRegion;
	public CameraRegion cameraRegion;
	/// <summary>
	/// Added on cameraRegion's GameObject by EnsureCameraRegion and tied there to cameraRegion and
	/// missionRegion.
	/// </summary>
	public CameraRegionSnap snapCameraRegion;
	
	public PointZeroPulsar PointZeroPulsar;
	/// <summary>
	/// In this file these overrides are only saved and loaded; 0 is the value kept when a file
	/// lacks them.
	/// </summary>
	public float pointZeroPulsarHealthOverride = 0f;
	public int pointZeroPulsarArmorOverride = 0;
	
	public float pulsarHealthOverride = 0f;
	public int pulsarArmorOverride = 0;
	
    /// <summary>
    /// Filled by CreatePathsGameObject and CreateNewPath; its Count also names the next portal
    /// root, e.g. with two portals the next one is "Portal2 Root".
    /// </summary>
    public List<NavitaPortal> Portals = new List<NavitaPortal>();
    
    /// <summary>
    /// Every curve point of every drawn segment, rebuilt from scratch by
    /// CreateLineRenderersForRouteSegments; null until that first runs.
    /// </summary>
    public List<Vector3> allPathPoints { get; private set; }
    
    public int startingAuricEnergy = 150;
	public int maxAuricEnergy = 200;
	public int auricIncrementAmount = 10;
	public float auricIncrementDelay = 15f;
	public int maxSupply = 200;
	public int nanoReward = 100;
	
    private Material NavitaPathMaterial;
    public GameObject LineRenderersParent;
    /// <summary>
    /// Maps each curve-start waypoint to the distinct waypoints that follow it on any route, so a
    /// segment shared by several routes or portals is drawn once.
    /// </summary>
    public Dictionary<Waypoint,List<Waypoint>> routeSegments = new Dictionary<Waypoint,List<Waypoint>>();
    public List<LineRenderer> lineRenderers = new List<LineRenderer>();
    /// <summary>
    /// Holds a copy of the points given to each line renderer, keyed by that renderer.
    /// </summary>
    public Dictionary<LineRenderer, Vector3[]> LineRendererPositions = new Dictionary<LineRenderer, Vector3[]>();
    /// <summary>
    /// Set in Init to 2.5 times the random offset limit, e.g. a limit of 2 gives a line width of 5.
    /// </summary>
    private float pathWidth;

    /// <summary>
    /// Refreshes everything derived from the portals. routeSegments is cleared before the loop so
    /// it is rebuilt from all portals' paths, and the line renderers and allPathPoints are then
    /// replaced. pathWidth and the material are set first because CreateLR reads both.
    /// </summary>
    public void Init()
    {
        CheckVersion();
        pathWidth = Singleton<DefDataManager>.Instance.matchConstants.NavitaRandomOffsetLimit * 2.5f;
        NavitaPathMaterial = Resources.Load(NavitaPathMaterialName) as Material;
        // In play mode EnsureCameraRegion returns at once, so regions are only created here in the
        // editor.
        EnsureCameraRegion();
        
        routeSegments.Clear();
        foreach(NavitaPortal portal in Portals)
        {
            portal.OnSpawn();
            BuildRouteSegments(portal.path);
        }
        CreateLineRenderersForRouteSegments();
    }

    /// <summary>
    /// Records a pair only when its first waypoint is a curve start; a route with fewer than two
    /// waypoints adds nothing. Example: routes A,B,C and A,B,D with A and B as curve starts give
    /// A-&gt;[B] and B-&gt;[C,D]. The last waypoint of a route is never a key, as it has no
    /// successor.
    /// </summary>
    private void BuildRouteSegments(Path path)
    {
        // select all routes
        foreach (var route in path.Routes)
        {
            if (route.Waypoints.Count > 1)
            {
                // go over route, to connect all colliding segments
                for (int i = 0; i < route.Waypoints.Count - 1; i++)
                {
                    if (route.Waypoints[i].isCurveStartPoint == true)
                    {
                        // A new key is created with its first successor; later routes only append
                        // successors not yet listed, so each list stays free of duplicates.
                        bool exists = routeSegments.ContainsKey(route.Waypoints[i]);
                        if (exists == false)
                        {
                            var l = new List<Waypoint>();
                            l.Add(route.Waypoints[i + 1]);
                            routeSegments.Add(route.Waypoints[i], l);
                        }
                        else if (exists == true && 
                            routeSegments[route.Waypoints[i]].Contains(route.Waypoints[i + 1]) == false)
                        {
                            routeSegments[route.Waypoints[i]].Add(route.Waypoints[i + 1]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the previous renderers first, so running Init again does not stack duplicate lines.
    /// It then makes one renderer per key-to-successor pair, named "key-&gt;successor", under
    /// LineRenderersParent.
    /// </summary>
    private void CreateLineRenderersForRouteSegments()
    {
        foreach (var lr in lineRenderers)
        {
            Destroy(lr.gameObject);
        }
        lineRenderers.Clear();
        LineRendererPositions.Clear();
        
        // world spawns do not have the line renderer parent
        if(LineRenderersParent == null)
        {
            // Parenting under this match keeps the generated lines inside the match hierarchy.
            LineRenderersParent = new GameObject("LineRenderers");
            LineRenderersParent.transform.parent = this.transform;
        }
        
        // The property has a private setter and starts null, so the list is created on first use
        // and reused afterwards.
        if(allPathPoints == null)
        {
            allPathPoints = new List<Vector3>();
        }
        allPathPoints.Clear();
        
        // debug drawn segemnts
        foreach (var key in routeSegments.Keys)
        {
            foreach (var s in routeSegments[key])
            {
                // The segment's points come from the successor waypoint s, given the key it starts
                // from.
                var points = s.GetCurvePoints(key, true);
                allPathPoints.AddRange(points);
                lineRenderers.Add(CreateLR(key.name + "->" + s.name, LineRenderersParent.transform, points));
            }
        }
    }

    /// <summary>
    /// Builds a child GameObject with a white LineRenderer on the transparent FX layer, one vertex
    /// per point, and records a copy of the points in LineRendererPositions. With an empty points
    /// array the points[0] access throws before the loop runs.
    /// </summary>
    private LineRenderer CreateLR(string name, Transform parent, Vector3[] points)
    {
        GameObject segment = new GameObject(name);
        segment.transform.parent = parent;
        LineRenderer lr = segment.AddComponent<LineRenderer>();
        lr.gameObject.layer = MatchLayers.transparentFX;
        lr.material = NavitaPathMaterial;
        lr.SetColors(Color.white, Color.white);
        lr.SetWidth(pathWidth,pathWidth);
        lr.SetVertexCount(points.Length);
        lr.SetPosition(0, points[0]);
        var lr_points = new Vector3[points.Length];
        for (int j = 0; j != points.Length; j++)
        {
            Vector3 position = points[j];
            lr.SetPosition(j, position);
            lr_points[j] = position;
        }
        LineRendererPositions.Add(lr, lr_points);
        return lr;
    }
    
    /// <summary>
    /// Writes to the path set by SaveAs or LoadFromXml. SaveAs first replaces that path, the short
    /// name and the GameObject name, e.g. "Matches/Level3.xml" gives shortFileName and name
    /// "Level3".
    /// </summary>
    public void Save()
    {
        Save(fullPathAndFileName);
    }

    public void SaveAs(string fullPathAndFileName)
    {
        this.fullPathAndFileName = fullPathAndFileName;
        shortFileName = System.IO.Path.GetFileNameWithoutExtension(fullPathAndFileName);
        name = shortFileName;
        Save();
    }

    /// <summary>
    /// Children under "Elements" end up in the order Match, camera region, Paths, Waypoints,
    /// pulsar; the loader finds each one by element name.
    /// </summary>
    void Save(string fullPathAndFileName)
    {
        var doc = new XDocument();
        doc.Add(new XElement("Elements"));
		var contentRoot = doc.Element("Elements");
		
		SaveSettings(contentRoot);
        SavePaths(contentRoot);
        SavePointZeroPulsar(contentRoot);
		
		doc.Save(string.Format("{0}", fullPathAndFileName));
	}
	
	void SaveSettings(XElement contentRoot)
	{
		// Overwrites the in-memory version as well, so after any save this instance reports
		// latestVersion.
		versionNumber = latestVersion; //v1 did not have this value, so the version =1
		
		// Float values are passed to XAttribute as numbers, which writes them
		// culture-independently, matching the invariant-culture float parsing in LoadSettings.
		var ms =	new XElement(
                    "Match",
                    new XAttribute("versionNumber", versionNumber.ToString()),
                    new XAttribute("pointZeroPulsarHealthOverride", pointZeroPulsarHealthOverride ),
                    new XAttribute("pointZeroPulsarArmorOverride", pointZeroPulsarArmorOverride ),
                    new XAttribute("pulsarHealthOverride", pulsarHealthOverride ),
                    new XAttribute("pulsarArmorOverride", pulsarArmorOverride ),
                    new XAttribute("startingAuricEnergy", startingAuricEnergy ),
                    new XAttribute("maxAuricEnergy", maxAuricEnergy ),
                    new XAttribute("auricIncrementAmount", auricIncrementAmount ),
                    new XAttribute("auricIncrementDelay", auricIncrementDelay ),
                    new XAttribute("maxSupply", maxSupply ),
                    new XAttribute("nanoReward", nanoReward )
                );
				
		contentRoot.Add(ms);
		// cameraRegion has to be set here or this call throws; EnsureCameraRegion creates it only
		// outside play mode.
		contentRoot.Add(cameraRegion.ToXml());
	}

    /// <summary>
    /// Portals are found as child components here, not read from the Portals list. Paths and
    /// waypoints are renamed before either is serialized, so both are written under the same names.
    /// The "Paths" element is already attached before it is filled, and the later additions still
    /// appear in it.
    /// </summary>
    void SavePaths(XElement contentRoot)
    {
        var xLevelPaths = new XElement("Paths");
        contentRoot.Add(xLevelPaths);

        Singleton<PathManager>.Instance.RenamePaths();
        Singleton<PathManager>.Instance.RenameWaypoints();

        contentRoot.Add(Singleton<PathManager>.Instance.SerializeWaypoints());

        var portals = GetComponentsInChildren<NavitaPortal>();
        foreach (NavitaPortal portal in portals)
        {
            XElement element = Singleton<PathManager>.Instance.SerializePath(portal.path);
            
            element.Add(new XAttribute("HealthOverride", portal.navitaPortalHealthOverride ));
            element.Add(new XAttribute("ArmorOverride", portal.navitaPortalArmorOverride ));
            
            xLevelPaths.Add(element);
            XElement elementWaves = new XElement("Waves");
            element.Add(elementWaves);
            
            // Both lists share one "Waves" element. Untriggered waves are numbered by their index
            // in waves, and triggered ones restart at 0 in triggeredWaves. On load they are split
            // again by TriggerType, not by number.
            SaveWaveList(elementWaves, portal.waveManager.waves);
            SaveWaveList(elementWaves, portal.waveManager.triggeredWaves);
        }

    }

    /// <summary>
    /// Untriggered waves store the loop increase and delay. Triggered waves store trigger type,
    /// object type and operator as integers plus Delta, but no loop fields, so a triggered wave
    /// loads with its loop values at their defaults.
    /// </summary>
    void SaveWaveList(XElement contentRoot, List<Wave> wavesToSave)
    {
            for (int p = 0; p < wavesToSave.Count; p++)
            {
                var wave = wavesToSave[p];
                
                XElement xWave;
                if(wave.trigger.TriggerType == WaveTriggerType.None)
				{
					xWave =	new XElement(
									"Wave",
									new XAttribute("WaveName", wave.name),
									new XAttribute("WaveNumber", p.ToString()),
									new XAttribute("RandomSeed", wave.RandomSeed.ToString()),
									new XAttribute("Strength", wave.strength.ToString()),
									new XAttribute("Duration", wave.duration.ToString()),
									new XAttribute("IncreaseOnLoop", wave.increaseOnLoop.ToString()),
			                        new XAttribute("DelayOnLoop", wave.delayOnLoop.ToString())
									);
				}
				else 
				{
					// Delta is written in invariant culture so that float.Parse with invariant
					// culture in the loader reads back the same value.
					xWave =	new XElement(
									"Wave",
									new XAttribute("WaveName", wave.name),
									new XAttribute("WaveNumber", p.ToString()),
									new XAttribute("RandomSeed", wave.RandomSeed.ToString()),
									new XAttribute("Strength", wave.strength.ToString()),
									new XAttribute("Duration", wave.duration.ToString()),
									new XAttribute("TriggerType", ((Int32)wave.trigger.TriggerType).ToString()),
									new XAttribute("ObjectType", ((Int32)wave.trigger.ObjectType).ToString()),
									new XAttribute("Operator", ((Int32)wave.trigger.OperatorType).ToString()),
									new XAttribute("Delta", wave.trigger.Delta.ToString(CultureInfo.InvariantCulture))
									);
				}
                
                contentRoot.Add(xWave);

                // save spawns
                for (int i = 0; i < wave.spawners.Count; i++)
                {
                    var spawner = wave.spawners[i];
                    xWave.Add(
						new XElement(
							"Spawner",
							new XAttribute("NavitaDefId", spawner.enemyDefId.ToString()),
							new XAttribute("NavitaRank", spawner.enemyRank.ToString()),
							new XAttribute("SpawnMode", ((int)spawner.spawnMode).ToString()),
							new XAttribute("SpawnModeWeight", spawner.spawnModeWeight.ToString()),
							new XAttribute("RouteIndex", spawner.routeIndex.ToString())
						));
                }
            }
    }

    void SavePointZeroPulsar(XElement contentRoot)
    {
        // The first PointZeroPulsar among the children is saved at its world position; if there is
        // none, pointZero is null and the next statement throws.
        var pointZero = GetComponentInChildren<PointZeroPulsar>();
        var xPointZero =
            new XElement(
                PointZeroPulsarPrefabName,
                new XAttribute("PositionX", pointZero.transform.position.x),
                new XAttribute("PositionY", pointZero.transform.position.y),
                new XAttribute("PositionZ", pointZero.transform.position.z)
            );
        contentRoot.Add(xPointZero);
    }

    //returns true if the match is at the latest version
    bool CheckVersion()
    {
		if( versionNumber < latestVersion )
		{
			return false;
		}
		
		return true;
    }
    
    public static bool MatchFileExists(string fileName)
    {
        // The folder and extension are stripped, so "Maps/Level3.xml" and "Level3" look up the
        // same asset.
        string shortFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
        TextAsset matchAsset = Resources.Load(shortFileName) as TextAsset;
        if(matchAsset == null)
        {
            return false;
        }else{
            return true;
        }
    }
    
    /// <summary>
    /// If no text asset of that short name exists, matchAsset is null and reading its text throws,
    /// which MatchFileExists can rule out beforehand. Init is not called here, so portals are not
    /// spawned and no lines are drawn until it is.
    /// </summary>
    public static MatchManager LoadFromXml(string fileName)
    {
        string fullPathAndFileName = matchesPath + fileName;
        string shortFileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
        TextAsset matchAsset = Resources.Load(shortFileName) as TextAsset;
        XDocument doc = XDocument.Parse(matchAsset.text);
        
        // The short name has no folder, so GetFileName leaves it unchanged and the GameObject is
        // named after the short file name.
        GameObject root = new GameObject(System.IO.Path.GetFileName(shortFileName));
        MatchManager instance = root.AddComponent<MatchManager>();
        instance.shortFileName = shortFileName;
        instance.fullPathAndFileName = fullPathAndFileName;
		
		//this must be done before any other call to cameraRegion
		LoadSettings(instance, doc);
		instance.CheckVersion();
		
        CreatePathsGameObject(instance, doc, root);
        instance.PointZeroPulsar = CreatePointZero(doc, root);
        
        return instance;
    }

    /// <summary>
    /// The pulsar is created at the saved position and parented, then its y is replaced by
    /// PulsarVerticalOffset, so the saved height is ignored; e.g. a saved (10, 3, 20) with an
    /// offset of 1 ends at (10, 1, 20).
    /// </summary>
    private static PointZeroPulsar CreatePointZero(XDocument doc, GameObject matchRoot)
    {
        var xPointZero = doc.Element("Elements").Element(PointZeroPulsarPrefabName);
        var pointZeroPosition =
            new Vector3(
                float.Parse(xPointZero.Attribute("PositionX").Value, CultureInfo.InvariantCulture),
                float.Parse(xPointZero.Attribute("PositionY").Value, CultureInfo.InvariantCulture),
                float.Parse(xPointZero.Attribute("PositionZ").Value, CultureInfo.InvariantCulture)
            );
        var goPointZero = Instantiate(Resources.Load(PointZeroPulsarPrefabName) as GameObject, pointZeroPosition, Quaternion.identity) as GameObject;
        goPointZero.transform.parent = matchRoot.transform;
		pointZeroPosition.y = Singleton<DefDataManager>.Instance.matchConstants.PulsarVerticalOffset;
        goPointZero.transform.position = pointZeroPosition;
        return goPointZero.GetComponent<PointZeroPulsar>();
    }

    /// <summary>
    /// The y is forced to 0. The portal root is named from the count before the portal is added and
    /// the path from the count after, e.g. the first portal gets "Portal0 Root" and "Path1".
    /// Positions are then set on Root, its Next and the Next after that, so the pulsar must exist
    /// as a child or the lookup throws.
    /// </summary>
    public static void CreateNewPath(MatchManager instance, Vector3 portalLocation)
    {
        portalLocation.y = 0;
        string portalName = "Portal" + instance.Portals.Count;
        GameObject portalRoot = new GameObject(portalName + " Root");
        portalRoot.transform.parent = instance.gameObject.transform;
        GameObject portal = Instantiate(Resources.Load(NavitaPortalPrefabName) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
        portal.transform.parent = portalRoot.transform;
        NavitaPortal navitaPortal = portal.GetComponent<NavitaPortal>();
        instance.Portals.Add(navitaPortal);
        navitaPortal.path = PathManager.CreatePath("Path" + instance.Portals.Count, portalRoot.transform, portalLocation);
        
        navitaPortal.path.CreateRoot();
        Waypoint.InsertAfter(navitaPortal.path.Root, 5);
        Waypoint.InsertAfter(navitaPortal.path.Root, 5);
        Singleton<PathManager>.Instance.RenameWaypoints();
        
        //Dig up pointZero and construct a straight path to it
        Vector3 pointZeroPos = instance.GetComponentInChildren<PointZeroPulsar>().transform.position;
        // Halfway between portal and pulsar, e.g. portal (0, 0, 0) and pulsar (10, 2, 20) give (5,
        // 1, 10).
        Vector3 straightMidPoint = (pointZeroPos - portalLocation) * 0.5f + portalLocation;
        navitaPortal.path.Root.Position = portalLocation;
        navitaPortal.path.Root.Next.Position = straightMidPoint;
        navitaPortal.path.Root.Next.Next.Position = pointZeroPos;
        // Routes are recalculated after the three positions are set, and OnSpawn runs last on the
        // finished path.
        navitaPortal.path.CalculateRoutes();
        
        portal.transform.parent = portalRoot.transform;
        navitaPortal.OnSpawn();
    }

    /// <summary>
    /// Each block is gated by one attribute: when pointZeroPulsarHealthOverride or maxSupply is
    /// present, the rest of that block must be present too, or reading .Value throws. Missing
    /// blocks keep the field defaults, e.g. startingAuricEnergy stays 150. A failed TryParse writes
    /// 0 into the field. Integers are parsed with the current culture, while floats use the
    /// invariant culture.
    /// </summary>
    private static void LoadSettings(MatchManager instance, XDocument doc)
    {
		var ms = doc.Element("Elements").Element("Match");
		
		if(ms.Attribute("versionNumber") != null)
		{
			int.TryParse(ms.Attribute("versionNumber").Value, out instance.versionNumber);
		}
		
		if(ms.Attribute("pointZeroPulsarHealthOverride") != null)
		{
			float.TryParse(ms.Attribute("pointZeroPulsarHealthOverride").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out instance.pointZeroPulsarHealthOverride);
			int.TryParse(ms.Attribute("pointZeroPulsarArmorOverride").Value, out instance.pointZeroPulsarArmorOverride);
			
			float.TryParse(ms.Attribute("pulsarHealthOverride").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out instance.pulsarHealthOverride);
			int.TryParse(ms.Attribute("pulsarArmorOverride").Value, out instance.pulsarArmorOverride);
			
			int.TryParse(ms.Attribute("startingAuricEnergy").Value, out instance.startingAuricEnergy);
			int.TryParse(ms.Attribute("maxAuricEnergy").Value, out instance.maxAuricEnergy);
			int.TryParse(ms.Attribute("auricIncrementAmount").Value, out instance.auricIncrementAmount);
			float.TryParse(ms.Attribute("auricIncrementDelay").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out instance.auricIncrementDelay);
		}
		
		if(ms.Attribute("maxSupply") != null)
		{
			int.TryParse(ms.Attribute("maxSupply").Value, out instance.maxSupply);
			int.TryParse(ms.Attribute("nanoReward").Value, out instance.nanoReward);
		}
    	
    	var xRegion = doc.Element("Elements").Element("Region");
    	if(xRegion != null)
		{
			instance.regionDef = CameraRegion.GetSerializableRect(xRegion);
		}
		else //if region doesn't exist, use Shadow Deck size as the default camera region size
		{	
			instance.regionDef = new SerializedRect(0f, 0f, 750f, 750f);
		}
		// Builds the camera region from the regionDef just chosen.
		instance.EnsureCameraRegion();
    }
    
	/// <summary>
	/// Works only outside play mode; in play mode nothing is created and the fields stay as they
	/// are. A missing cameraRegion is built from regionDef in yellow, and a missing missionRegion
	/// is built at a fixed 750 by 750 in red, both with 120 as the fifth argument. A
	/// CameraRegionSnap on cameraRegion's object links the two regions. Existing regions are kept,
	/// so regionDef only matters when cameraRegion is first created.
	/// </summary>
	public void EnsureCameraRegion()
	{
		if(Application.isPlaying)
		{
			return;
		}
		
		if(cameraRegion == null)
		{
			var newCRegion = new GameObject("MatchCameraRegion");
			newCRegion.transform.parent = gameObject.transform;
			newCRegion.transform.localPosition = Vector3.zero;
			
			cameraRegion = newCRegion.gameObject.AddComponent<CameraRegion>();
			cameraRegion.Initialize(regionDef.x, regionDef.y, regionDef.width, regionDef.height, 
				120f, Color.yellow);
		}
		
		if(missionRegion == null)
		{
			var newMRegion = new GameObject("MissionCameraRegion");
			newMRegion.transform.parent = gameObject.transform;
			newMRegion.transform.localPosition = Vector3.zero;
		
			missionRegion = newMRegion.AddComponent<CameraRegion>();
			missionRegion.Initialize(0f, 0f, 750f, 750f, 
				120f, Color.red);
		}
		
		if(snapCameraRegion == null)
		{
			snapCameraRegion = cameraRegion.gameObject.AddComponent<CameraRegionSnap>();
		}
		
		if(snapCameraRegion.cameraRegion == null || snapCameraRegion.constraintRegion == null)
		{
			snapCameraRegion.Initialize(cameraRegion, missionRegion, Vector3.zero, 0f);
		}
	}

    /// <summary>
    /// Each "Path" element becomes a portal root, a portal instance, a loaded path and its waves.
    /// Then every waypoint is loaded, each path is linked and each waypoint is linked, so all
    /// linking happens after every waypoint element has been loaded. Last, each portal is moved to
    /// its path's root position.
    /// </summary>
    private static void CreatePathsGameObject(MatchManager instance, XDocument doc, GameObject matchRoot)
    {
        var xPaths = doc.Element("Elements").Element("Paths").Elements("Path");
        foreach (var xPath in xPaths)
        {
            string portalName = "Portal" + instance.Portals.Count;
            GameObject portalRoot = new GameObject(portalName + " Root");
            portalRoot.transform.parent = matchRoot.transform;
            GameObject portal = Instantiate(Resources.Load(NavitaPortalPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
            portal.transform.parent = portalRoot.transform;
            NavitaPortal navitaPortal = portal.GetComponent<NavitaPortal>();
			
			// ArmorOverride is expected whenever HealthOverride is present.
			if(xPath.Attribute("HealthOverride") != null)
			{
				float.TryParse(xPath.Attribute("HealthOverride").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out navitaPortal.navitaPortalHealthOverride);
				int.TryParse(xPath.Attribute("ArmorOverride").Value, out navitaPortal.navitaPortalArmorOverride);
			}
			
            navitaPortal.path = PathManager.LoadPath(xPath, portalRoot.transform);
            instance.Portals.Add(navitaPortal);
            // The wave manager has to exist before waves are added to its lists below.
            navitaPortal.EnsureWaveManager();
            
            XElement xWaves = xPath.Element("Waves");
            foreach (var xWave in xWaves.Elements())
            {
                //make sure all modern match files use WaveNumbers, for upgrading purposes
                //(check for the value and reassign)
                int waveNumber = int.Parse(xWave.Attribute("WaveNumber").Value);
                List<Spawner> spawns = new List<Spawner>();
                foreach (var xSpawner in xWave.Elements())
                {
                    var spawner = new Spawner();
                    
                    // Spawners without NavitaDefId name a prefab instead; the id is taken from the
                    // first def with that prefab name, and if none matches, enemyDefId keeps the
                    // value Spawner gives it.
                    if(xSpawner.Attribute("NavitaDefId") != null)
                    {
                        spawner.enemyDefId = int.Parse(xSpawner.Attribute("NavitaDefId").Value);
                    }else{
                        string prefabName = xSpawner.Attribute("NavitaPrefabName").Value;
                        foreach(var navitaDef in Singleton<DefDataManager>.Instance.GetNavitaDefs())
                        {
                            if(navitaDef.prefabName == prefabName)
                            {
                                spawner.enemyDefId = navitaDef.defId;
                                break;
                            }
                        }
                    }
                    // The prefab is looked up from the def id in both cases.
                    spawner.enemyPrefab = Singleton<DefDataManager>.Instance.GetNavitaDef(spawner.enemyDefId).prefab;
                    
                        
                    // Defaults when a spawner lacks the attribute: rank 1, and if SpawnMode is
                    // missing, Chance mode with weight 1 on route 0. When SpawnMode is present,
                    // SpawnModeWeight and RouteIndex must be present too.
                    if(xSpawner.Attribute("NavitaRank") != null)
                    {
                        spawner.enemyRank = int.Parse(xSpawner.Attribute("NavitaRank").Value);
                    }else{
                        spawner.enemyRank = 1;
                    }
                    
                    if(xSpawner.Attribute("SpawnMode") != null)
                    {
                        spawner.spawnMode = (SpawnMode)Int32.Parse(xSpawner.Attribute("SpawnMode").Value);
                        spawner.spawnModeWeight = int.Parse(xSpawner.Attribute("SpawnModeWeight").Value);
                        spawner.routeIndex = int.Parse(xSpawner.Attribute("RouteIndex").Value);
                    }else{
                        spawner.spawnMode = SpawnMode.Chance;
                        spawner.spawnModeWeight = 1;
                        spawner.routeIndex = 0;
                    }

                    spawns.Add(spawner);
                }

                var wave = new Wave();
                wave.name = xWave.Attribute("WaveName").Value;
                if(xWave.Attribute("RandomSeed") != null)
				{
					wave.RandomSeed = int.Parse(xWave.Attribute("RandomSeed").Value);
				}
				else
				{
					// With no stored seed, a random one in [0, Int32.MaxValue) is drawn, so such a
					// wave gets a new seed on each load until the match is saved.
					wave.RandomSeed = UnityEngine.Random.Range(0,Int32.MaxValue);
				}
				
				// Duration is expected alongside Strength; without Strength both keep the Wave
				// defaults.
				if(xWave.Attribute("Strength") != null)
				{
					wave.strength = int.Parse(xWave.Attribute("Strength").Value);
					wave.duration = int.Parse(xWave.Attribute("Duration").Value);
				}
				
				if(xWave.Attribute("IncreaseOnLoop") != null)
				{
                    wave.increaseOnLoop = int.Parse(xWave.Attribute("IncreaseOnLoop").Value);
				}
				
				if(xWave.Attribute("DelayOnLoop") != null)
				{
                    wave.delayOnLoop = int.Parse(xWave.Attribute("DelayOnLoop").Value);
				}

                wave.spawners = spawns;
                
                // Trigger fields are read only when TriggerType is present; Delta uses the
                // invariant culture, as it was written.
                if(xWave.Attribute("TriggerType") != null)
				{
					wave.trigger.TriggerType = (WaveTriggerType)Int32.Parse(xWave.Attribute("TriggerType").Value);
					wave.trigger.ObjectType = (WaveTriggerObjectType)Int32.Parse(xWave.Attribute("ObjectType").Value);
					wave.trigger.OperatorType = (Operator)Int32.Parse(xWave.Attribute("Operator").Value);
					wave.trigger.Delta = float.Parse(xWave.Attribute("Delta").Value, CultureInfo.InvariantCulture);
				}
                
                // Waves with trigger type None go to waves and all others go to triggeredWaves,
                // mirroring the two lists that SavePaths writes.
                if(wave.trigger.TriggerType == WaveTriggerType.None)
				{
					navitaPortal.waveManager.waves.Add(wave);
				}else{
					navitaPortal.waveManager.triggeredWaves.Add(wave);
				}
				
            }
        }

        var xWaypoints = doc.Element("Elements").Element("Waypoints").Elements("Waypoint");
        foreach (var xWaypoint in xWaypoints)
        {
            PathManager.LoadWaypoint(xWaypoint);
        }

        var xLoadedPaths = doc.Element("Elements").Element("Paths").Elements("Path");
        foreach (var xLoadedPath in xLoadedPaths)
        {
            PathManager.LinkPath(xLoadedPath);
        }

        var xWaypointsReLoad = doc.Element("Elements").Element("Waypoints").Elements("Waypoint");
        foreach (var xWaypoint in xWaypointsReLoad)
        {
            PathManager.LinkWaypoint(xWaypoint);
        }

        foreach (var navitaPortal in instance.Portals)
        {
            Vector3 spawnPos = navitaPortal.path.Root.Position;
			// The portal takes the root's x and z, and its y is replaced by NavitaVerticalOffset.
			spawnPos.y = Singleton<DefDataManager>.Instance.matchConstants.NavitaVerticalOffset; //used to have y at 0
            navitaPortal.transform.position = spawnPos;
        }
    }
}
