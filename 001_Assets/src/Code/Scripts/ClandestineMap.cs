/*
 * Drives the slippy-map tile display for three zoom states (area selection, operation and
 * tactical), each with its own OSM tile layer and CameraRegion. Start builds the regions and
 * layers. PreLoad then switches mode, shows the matching layer, recenters the map and camera,
 * tries to load a saved atlas and preloads the layer's region. When an atlas loads, OnAtlasExists
 * maps every Tile onto it and fires OnMapLoaded once. Tile layers report back through
 * SetCenterTile, RequestTile and TileDownloaded, which size and fill the downloader's queue from
 * cameraRegion's frustum-expanded corners.
 */
using System;
using System.Collections.Generic;
using UnitySlippyMap;
using UnityEngine;

public class ClandestineMap : Singleton<ClandestineMap>
{
	/// <summary>
	/// One-shot callback: OnAtlasExists invokes it and then clears it, so subscribers must register
	/// again for each load.
	/// </summary>
	public Action OnMapLoaded;

	/// <summary>
	/// Slippy-map zoom levels. Each layer accepts one level either side of its value.
	/// </summary>
	private const int areaSelectionResolution = 13;
	private const int operationResolution = 15;
	private const int tacticalResolution = 17;

	public const float OperationWidthMeters = 2000;
	public const float OperationHeightMeters = 2000;

	public const float TacticalWidthMeters = 750;
	public const float TacticalHeightMeters = 750;

	public const float AreaSelectionCameraHeight = 3600;
	public const float OperationMaxCameraHeight = 750;
	public const float OperationMinCameraHeight = 750;
	public const float TacticalMaxCameraHeight = 120;
	public const float TacticalMinCameraHeight = 35;
	public const float PARTIAL_ZOOM_DISTANCE = 75;

	public const float PlayerMarkerScaleInAreaSelectState = 100f;
	public const float PlayerMarkerScaleInOperationState = 15f;
	public const float PlayerMarkerScaleInTacticalState = 4f;
	public const float PlayerMarkerScaleInARState = 4f;
	public const float PlayerMarkerYOffsetRegular = 0f;
	public static float PlayerMarkerYOffsetARState = -30f;
	public const string openStreetMapUrl = "http://tile.geofabrik.de/YOUR_API_KEY/";
	public GameObject playerMarkerPrefab;
	public MapDownloadState downloader;
	public bool needsAreaSelection;

	private Map map;
	public Material TileMaterial;
	private List<Layer> layers;
	private OSMTileLayer currentLayer;

	/// <summary>
	/// Selects which layer UpdateLayers shows and which layer SetAtlas targets. PreLoad sets it.
	/// </summary>
	public ZoomType Mode = ZoomType.Operation;
	public CustomAtlas currentAtlas { get; set; }
	/// <summary>
	/// Region of the active mode, assigned in PreLoad. SetCenterTile reads its camera corners, so
	/// PreLoad must run before tiles are requested.
	/// </summary>
	public CameraRegion cameraRegion;

	private OSMTileLayer areaSelectionLayer;
	private OSMTileLayer operationLayer;
	private OSMTileLayer tacticalLayer;

	private CameraRegion areaSelectRegion;
	private CameraRegion operationRegion;
	private CameraRegion tacticalRegion;

	private void Start()
	{
		map = Map.Instance;
		initializeTileLayers();
	}

	/// <summary>
	/// Regions are added as components only when not yet assigned, so running this again
	/// reinitializes the existing ones instead of stacking components. All three start centered at
	/// 0,0. Area selection shares the operation size but uses the higher camera height, which
	/// widens its frustum corners.
	/// </summary>
	private void initializeTileLayers()
	{
		layers = new List<Layer>();

		if ( areaSelectRegion == null )
		{
			areaSelectRegion = gameObject.AddComponent<CameraRegion>();
		}
		areaSelectRegion.Initialize( OperationWidthMeters, OperationHeightMeters, AreaSelectionCameraHeight, Color.yellow );

		if ( operationRegion == null )
		{
			operationRegion = gameObject.AddComponent<CameraRegion>();
		}
		operationRegion.Initialize( OperationWidthMeters, OperationHeightMeters, OperationMaxCameraHeight, Color.red );

		if ( tacticalRegion == null )
		{
			tacticalRegion = gameObject.AddComponent<CameraRegion>();
		}
		tacticalRegion.Initialize( TacticalWidthMeters, TacticalHeightMeters, TacticalMaxCameraHeight, Color.blue );


		// Initialize the different layers for each state
		areaSelectionLayer = map.CreateLayer<OSMTileLayer>( "AREA_SELECT" );
		areaSelectionLayer.BaseURL = openStreetMapUrl;
		// Example: 13 gives MinZoom 12 and MaxZoom 14.
		areaSelectionLayer.MinZoom = areaSelectionResolution - 1;
		areaSelectionLayer.MaxZoom = areaSelectionResolution + 1;
		layers.Add( areaSelectionLayer );

		operationLayer = map.CreateLayer<OSMTileLayer>( "OPERATION" );
		operationLayer.BaseURL = openStreetMapUrl;
		operationLayer.MinZoom = operationResolution - 1;
		operationLayer.MaxZoom = operationResolution + 1;
		layers.Add( operationLayer );


		tacticalLayer = map.CreateLayer<OSMTileLayer>( "TACTICAL" );
		tacticalLayer.BaseURL = openStreetMapUrl;
		tacticalLayer.MinZoom = tacticalResolution - 1;
		tacticalLayer.MaxZoom = tacticalResolution + 1;
		layers.Add( tacticalLayer );
	}

	public override void OnApplicationQuit()
	{

		base.OnApplicationQuit();
		map = null;
	}

	private void UpdateLayers()
	{
		// One layer is left active and the map zoom is set to that layer's resolution. A Mode
		// outside these three cases changes nothing.
		switch ( Mode )
		{
			case ZoomType.Tactical:
				areaSelectionLayer.gameObject.SetActive( false );
				tacticalLayer.gameObject.SetActive( true );
				operationLayer.gameObject.SetActive( false );
				map.CurrentZoom = tacticalResolution;

				break;
			case ZoomType.Operation:
				areaSelectionLayer.gameObject.SetActive( false );
				operationLayer.gameObject.SetActive( true );
				tacticalLayer.gameObject.SetActive( false );
				map.CurrentZoom = operationResolution;
				break;
			case ZoomType.AreaSelection:
				areaSelectionLayer.gameObject.SetActive( true );
				operationLayer.gameObject.SetActive( false );
				tacticalLayer.gameObject.SetActive( false );
				map.CurrentZoom = areaSelectionResolution;
				break;
		}
	}

	public void CleanupTiles()
	{
		tacticalLayer.CleanupTiles();
		operationLayer.CleanupTiles();
		areaSelectionLayer.CleanupTiles();
	}

	public void HideAllMapLayers()
	{
		tacticalLayer.gameObject.SetActive( false );
		operationLayer.gameObject.SetActive( false );
		areaSelectionLayer.gameObject.SetActive( false );
	}

	/// <summary>
	/// Replaces the tactical region with a caller-supplied one and forces the tactical camera
	/// height on it before recomputing its bounds, so its frustum corners match the tactical view.
	/// </summary>
	public void SetMatchRegion( CameraRegion region )
	{
		tacticalRegion = region;
		tacticalRegion.maxCameraHeight = TacticalMaxCameraHeight;
		tacticalRegion.CalculateBounds();
	}

	/// <summary>
	/// Order matters: old tiles are cleared and layers switched before the map is recentered, and
	/// TryLoadAtlas runs before the layer's PreLoad. The atlas name gets the active save slot
	/// appended, so "operations" with slot 2 becomes "operations_2".
	/// </summary>
	public void PreLoad( string atlasNameToLoad, ZoomType mode, Vector3 lla )
	{
		CleanupTiles();
		bool foundAtlas = false;
		string atlasToLoad = atlasNameToLoad + "_" + Singleton<PlayerDataManager>.Instance.activeSaveGameIndex;
		Mode = mode;
		UpdateLayers();

		// The y component goes first and x second in the WGS84 pair.
		map.CenterWGS84 = new double[] { lla.y, lla.x };

		switch ( mode )
		{
			case ZoomType.Tactical:
				setCam( TacticalMaxCameraHeight );
				currentLayer = tacticalLayer;
				// Switching to tactical drops the operation atlas and vice versa. Area selection
				// disposes neither.
				operationLayer.DisposeAtlas();
				cameraRegion = tacticalRegion;
				if ( tacticalLayer.TryLoadAtlas( atlasToLoad ) )
				{
					foundAtlas = true;
				}

				tacticalLayer.PreLoad( tacticalRegion );
				break;
			case ZoomType.Operation:
				setCam( OperationMaxCameraHeight );
				currentLayer = operationLayer;
				tacticalLayer.DisposeAtlas();
				cameraRegion = operationRegion;
				if ( operationLayer.TryLoadAtlas( atlasToLoad ) )
				{
					foundAtlas = true;
				}
				operationLayer.PreLoad( operationRegion );
				break;
			case ZoomType.AreaSelection:
				setCam( AreaSelectionCameraHeight );
				currentLayer = areaSelectionLayer;
				cameraRegion = areaSelectRegion;
				if ( areaSelectionLayer.TryLoadAtlas( atlasToLoad ) )
				{
					foundAtlas = true;
				}
				areaSelectionLayer.PreLoad( areaSelectRegion );
				break;
		}

		// OnAtlasExists runs only when a stored atlas was found. Otherwise nothing here fires
		// OnMapLoaded.
		if ( foundAtlas )
		{
			OnAtlasExists();
		}
	}

	/// <summary>
	/// In area selection mode no layer receives the atlas, but it is still stored as currentAtlas
	/// for OnAtlasExists.
	/// </summary>
	public void SetAtlas( CustomAtlas newAtlas )
	{
		if ( Mode == ZoomType.Tactical )
		{
			tacticalLayer.SetAtlas( newAtlas );
		}
		else if ( Mode == ZoomType.Operation )
		{
			operationLayer.SetAtlas( newAtlas );
		}
		currentAtlas = newAtlas;
	}

	/// <summary>
	/// Places the main camera at height y over the origin and moves it back along Z by the offset
	/// MathHelpers derives from that height and the camera's pitch.
	/// </summary>
	private void setCam( float y )
	{
		Camera cam = GameStateMachine.Instance.mainCamera;
		Vector3 pos = Vector3.zero;
		pos.z = 0;
		pos.y = y;
		pos.z = -MathHelpers.GetZOffset( pos.y, cam.transform.rotation.eulerAngles.x );
		cam.transform.position = pos;
	}

	/// <summary>
	/// The game origin is set before PreLoad because PreLoad centers the map on that origin's LLA.
	/// </summary>
	public void GotoOperations()
	{
		// Reload the atlas from last download 
		LocationService.Instance.SetGameOrigin( PlayerDataManager.Instance.gameOriginLLA );
		ClandestineMap.Instance.PreLoad( "operations", ZoomType.Operation , LocationService.Instance.gameOriginLLA);
		GameManager.TriggerSwitchGameMode( GameModeType.Operations );
		Operations.Instance.gameObject.SetActive( true );

		Operations.Instance.ResetOperations();

		GameManager.Instance.AllowDeviceSleep( true );
	}

	public void OnAtlasExists()
	{
		if ( currentAtlas != null )
		{
			currentAtlas.SetShader( TileMaterial );
			currentAtlas.SetTexture( "_TintGradient", TileMaterial.GetTexture( "_TintGradient" ) );
		}
		// Every Tile in the scene, whatever its layer, is assigned to the current atlas by its
		// address.
		Tile[] allTiles = GameObject.FindObjectsOfType<Tile>();
		for ( int i = 0; i < allTiles.Length; i++ )
		{
			currentAtlas.AssignToAtlasTexture( allTiles[i].gameObject, allTiles[i].address );
		}

		if ( OnMapLoaded != null )
		{
			OnMapLoaded();
			OnMapLoaded = null;
		}
	}

	public void SetupForAreaSelection()
	{
		Singleton<ClandestineMap>.Instance.PreLoad( "area_select", ZoomType.AreaSelection, Singleton<LocationService>.Instance.deviceLLA );
	}

	public void DownloadOperationsAtlas()
	{
		LocationService.Instance.SetGameOrigin( PlayerDataManager.Instance.gameOriginLLA );
		ClandestineMap.Instance.PreLoad( "operations", ZoomType.Operation, LocationService.Instance.gameOriginLLA );
	}

	/// <summary>
	/// Mission coordinates are converted relative to the game origin and become the match origin.
	/// The tactical region is reset to the default tactical size at 0,0, overwriting whatever
	/// region SetMatchRegion installed. The atlas name becomes for example "mission3", which
	/// PreLoad then suffixes with the save slot.
	/// </summary>
	public void DownloadMissionAtlas( int missionIndex )
	{
		LocationService.Instance.SetGameOrigin( PlayerDataManager.Instance.gameOriginLLA );
		DataMission data = PlayerDataManager.Instance.GetMissionData( missionIndex );
		Vector3 missionPosition = new Vector3( data.x, data.y, data.z );
		Vector3 gpsWorld = TranslationHelpers.RelativeLLA( LocationService.Instance.gameOriginLLA, Vector3.zero, missionPosition );
		LocationService.Instance.SetMatchOrigin( gpsWorld );
		tacticalRegion.Initialize( TacticalWidthMeters, TacticalHeightMeters, TacticalMaxCameraHeight, Color.blue );
		Singleton<ClandestineMap>.Instance.PreLoad( "mission"+missionIndex, ZoomType.Tactical, LocationService.Instance.matchOriginLLA );
	}

	#region tile download interface

	/// <summary>
	/// Counts how many tiles cover the camera's frustum-expanded region around a center tile, sets
	/// that as the downloader's target, then clears its queue and the current layer's tiles. Each
	/// loop steps one tile outward until the tile's near edge passes the corner. Example: offsetX
	/// 0, tileWidth 100, CamTL.x -250: tiles at -100 and -200 are counted, but -300 is not, since
	/// -250 is not greater than -250. That gives two extra columns on the left. The result is
	/// columns times rows.
	/// </summary>
	public void SetCenterTile( float offsetX, float offsetZ, int tileWidth, int tileHeight )
	{
		if ( downloader == null )
		{
			return;
		}
		float halfTileWidth = tileWidth * .5f;
		float halftileHeight = tileHeight * .5f;

		downloader.centerTileOffsetX = offsetX;
		downloader.centerTileOffsetZ = offsetZ;

		int hResolution = 1;
		int vResolution = 1;
		int offX = (int)offsetX;
		int offZ = (int)offsetZ;
		float tmp = offX - (float)tileWidth;

		while ( tmp + halfTileWidth > (int)cameraRegion.CamTL.x )
		{
			tmp -= (float)tileWidth;
			hResolution++;
		}

		tmp = offX + (float)tileWidth;
		while ( tmp - halfTileWidth < (int)cameraRegion.CamTR.x )
		{
			tmp += (float)tileWidth;
			hResolution++;
		}
		// Top is the smaller Z, so rows are counted down toward CamTL.z and up toward CamBL.z.
		tmp = offZ - (float)tileHeight;
		while ( tmp + halftileHeight > (int)cameraRegion.CamTL.z )
		{
			tmp -= (float)tileHeight;
			vResolution++;
		}
		tmp = offZ + (float)tileHeight;
		while ( tmp - halftileHeight < (int)cameraRegion.CamBL.z )
		{
			tmp += (float)tileHeight;
			vResolution++;
		}
		downloader.totalTiles = hResolution * vResolution;
		downloader.tilesToDownload.Clear();
		currentLayer.CleanupTiles();
	}

	/// <summary>
	/// Tiles queue until the count equals totalTiles from SetCenterTile, and only then is the
	/// download restarted. With no downloader the request is ignored.
	/// </summary>
	public void RequestTile( string url, Tile tile, bool isCenterTile = false )
	{
		if ( downloader == null )
		{
			return;
		}
		tile.url = url;
		downloader.tilesToDownload.Add( tile );

		if ( downloader.tilesToDownload.Count == downloader.totalTiles )
		{
			downloader.RestartDownload();
		}
	}

	public void TileDownloaded( Tile tile, string spriteName, Texture2D texture )
	{
		downloader.OnTileDownload( tile, spriteName, texture );
	}

	#endregion
}
