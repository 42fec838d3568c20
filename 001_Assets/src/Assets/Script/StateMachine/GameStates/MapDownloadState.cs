using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class MapDownloadState : IState 
{
	protected int numberOfMissions = 1;
	protected const int MAX_RETRIES_PER_TILE = 10;
	protected const float TILE_RETRY_DELAY_TIME_IN_SECONDS = .1f;
	public int totalNumberOfRetries = 0;

	protected StateMachine runner;
	protected bool isInitialized;
	protected bool isReadyToDownload;
	protected bool isDownloading;
	protected bool downloadingHadErrors;
    protected int currentMissionIndexToDownload;

    protected bool isNeedToSelectArea;
    protected PopupDownloadMapTiles loadScreen;
	protected string atlasName;
	
	protected List<AtlasSprite> spritesToAtlas = new List<AtlasSprite>();

	public List<UnitySlippyMap.Tile> tilesToDownload = new List<UnitySlippyMap.Tile>();
	public List<UnitySlippyMap.Tile> downloadedTiles = new List<UnitySlippyMap.Tile>();
	public float centerTileOffsetX = 0;
	public float centerTileOffsetZ = 0;
	public int totalTiles;
	public string debugDownloadString = string.Empty;

	float timerEnter;

	public void Enter( StateMachine runner )
	{
		timerEnter = Time.realtimeSinceStartup;

		UnitySlippyMap.TileDownloader.Instance.buffer = new TextureBuffer( 50, TextureFormat.ARGB32, false );

		if ( Singleton<ClandestineMap>.Instance.currentAtlas != null )
		{
			Singleton<ClandestineMap>.Instance.currentAtlas.Dispose();
		}
		this.runner = runner;
		if ( spritesToAtlas.Count > 0 )
		{
			spritesToAtlas.Clear();
		}
		Singleton<ClandestineMap>.Instance.downloader = this;
		Singleton<DragMap>.Instance.OnCancelDrag = handleCancelDrag;

		numberOfMissions = Singleton<DefDataManager>.Instance.GetMissionDefs().Count;
        isNeedToSelectArea = false;
        isInitialized = false;
		isReadyToDownload = false;
        isDownloading = false;
		totalTiles = 0;
		downloadingHadErrors = false;
		spritesToAtlas.Clear();
		tilesToDownload.Clear();
		downloadedTiles.Clear();
        currentMissionIndexToDownload = 0;

		UnitySlippyMap.TileDownloader.Instance.OnJobStarted = null;
		UnitySlippyMap.TileDownloader.Instance.OnTileDownloaded = OnTileDownloadComplete;
		UnitySlippyMap.TileDownloader.Instance.OnJobComplete = OnTileDownloadComplete;
		UnitySlippyMap.TileDownloader.Instance.OnDownloadFailed = handleDownloadError;

		Singleton<LocationService>.Instance.OnFirstLocationRead = handleFirstReadLocation;

        UpdateDownloadStatus();

		isReadyToDownload = true;
		Singleton<GameManager>.Instance.AllowDeviceSleep(false);
	}

	string GetNextAtlasNameToDownload()
    {
		string retVal = null;
		int saveSlotFilenameLabel = Singleton<PlayerDataManager>.Instance.activeSaveGameIndex;
		string areaSelectAtlas = "area_select_" + saveSlotFilenameLabel + ".atl";
        if (Singleton<ClandestineMap>.Instance.needsAreaSelection)
        {
            retVal = areaSelectAtlas;

            return retVal;
        }

		string opsAtlasFilename = "operations_" + saveSlotFilenameLabel + ".atl";
        if (File.Exists(Application.temporaryCachePath + "/" + opsAtlasFilename))
        {
            for (int i = 0; i < this.numberOfMissions; i++)
            {
                string missionAtlasName = "mission" + (i + 1) + "_" + saveSlotFilenameLabel + ".atl";
                if (!File.Exists(Application.temporaryCachePath + "/" + missionAtlasName))
                {
                    retVal = missionAtlasName;
                    this.currentMissionIndexToDownload = i + 1;
                    break;
                }
            }
        }
        else
        {
            retVal = opsAtlasFilename;
        }
        return retVal;
    }

	public void Exit()
	{
		Session.Log( string.Format( "Map tiles downloaded in {0} seconds", Time.realtimeSinceStartup - timerEnter) );

		if ( UnitySlippyMap.TileDownloader.Instance.buffer != null )
		{
			UnitySlippyMap.TileDownloader.Instance.buffer.Dispose();
		}
		Singleton<DragMap>.Instance.OnCancelDrag = null;
		Singleton<PopupManager>.Instance.DismissPopup();
	}

	public int Update( float delta )
	{
		if (isNeedToSelectArea)
			return GameStateType.AreaSelect;
        if (downloadingHadErrors || !isReadyToDownload)
        {
			return GameStateType.None;
        }
        if (!isDownloading)
        {
            string nextAtlas = GetNextAtlasNameToDownload();
            if (nextAtlas == null)
            {
                handleSuccess();
            }
            else
            {
                this.isDownloading = true;
                this.DownloadAtlas(nextAtlas);
            }
        }
		if ( isInitialized )
			return GameStateType.ARNarrative;
		return GameStateType.None;
	}

	bool handleCancelDrag()
	{
		return true;
	}

	void handleFirstReadLocation()
	{
		isReadyToDownload = true;
	}

	private void OnAtlasDownloadStarted()
	{
        if(atlasName.StartsWith("operations"))
            Singleton<AnalyticsManager>.Instance.UnityLogFunnelEvent("OpsMapTilesDownloadStarted");
	}

	private void OnAtlasDownloadComplete()
	{
        if (atlasName.StartsWith("operations"))
            Singleton<AnalyticsManager>.Instance.UnityLogFunnelEvent("OpsMapTilesDownloaded");
	}

	void OnTileDownloadComplete()
	{
		if ( downloadingHadErrors )
			return;
        UpdateDownloadStatus();
    }

    void UpdateDownloadStatus()
    {
		if ( downloadingHadErrors )
			return;
        if (loadScreen == null)
        {
            PopupDataDownloadMapTiles popupData = new PopupDataDownloadMapTiles();
            loadScreen = Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupDownloadMapTiles>(popupData, true, 1f);
			loadScreen.label.text = Localization.Get( "PopupMapDownloadTilesRetrievingLocation" );
        }

        if (tilesToDownload.Count > 0)
        {
            // If locations have already been set and this is the area select tiles, there are only two atlases to account for: area select, and everything else
            // Otherwise, there are x + 1 atlases that need to be handled: area select, operations map, and each mission map
            float numMaxAtlas = (this.atlasName.StartsWith("area_select") == true) ? 1 : numberOfMissions + 1;
            
            int currAtlasOffset = this.currentMissionIndexToDownload;
            float percentPerAtlas = 1f / numMaxAtlas;
            float percentOfAtlasDone = ((float)downloadedTiles.Count) / ((float)tilesToDownload.Count);
            float finalValToSet = (percentPerAtlas * currAtlasOffset) + (percentOfAtlasDone / numMaxAtlas);

            loadScreen.Set(finalValToSet);
            if (Singleton<PlayerDataManager>.Instance.GetLocationData().isOriginSet)
            {
                loadScreen.label.text = Localization.Get("PopupMapDownloadTilesDownloadingTiles2");
            }
            else
            {
                loadScreen.label.text = Localization.Get("PopupMapDownloadTilesDownloadingTiles1");
            }
        }
        else
        {
            loadScreen.Set(0);
            loadScreen.label.text = Localization.Get("PopupMapDownloadTilesRetrievingLocation");
        }
    }

	void handleSuccess() 
	{
		isInitialized = true;
	}

	void handleDownloadError( UnitySlippyMap.Tile failedTile, string errorMessage )
	{
		if ( failedTile.numberOfRetries >= MAX_RETRIES_PER_TILE )
		{
			downloadingHadErrors = true;
			return;
		}
		runner.StartCoroutine( retryTile( failedTile ) );
	}

	IEnumerator retryTile( UnitySlippyMap.Tile failedTile )
	{
		yield return new WaitForSeconds( TILE_RETRY_DELAY_TIME_IN_SECONDS );
		totalNumberOfRetries++;
		failedTile.numberOfRetries++;
		UnitySlippyMap.TileDownloader.Instance.Get( failedTile.url, failedTile );
	}

	private void DownloadAtlas(string nextAtlas)
    {
        this.atlasName = nextAtlas;
        if (this.atlasName.StartsWith("area_select"))
        {
            Singleton<ClandestineMap>.Instance.SetupForAreaSelection();
        }
        else if (this.atlasName.StartsWith("operations"))
        {
            Singleton<ClandestineMap>.Instance.DownloadOperationsAtlas();
        }
        else
        {
            Singleton<ClandestineMap>.Instance.DownloadMissionAtlas(currentMissionIndexToDownload);
        }
    }

	IEnumerator startDownload()
	{
		yield return null;
		downloadingHadErrors = false;
		OnAtlasDownloadStarted();
		
		for ( int index = 0; index < tilesToDownload.Count; index++ )
		{
			UnitySlippyMap.Tile tile = tilesToDownload[ index ];
			tile.numberOfRetries = 0;
			UnitySlippyMap.TileDownloader.Instance.Get( tile.url, tile );
			yield return null;
			yield return null;
			if (downloadingHadErrors)
				break;
		}

		while ( downloadingHadErrors == false && downloadedTiles.Count < tilesToDownload.Count )
		{
			yield return null;
		}

		if ( downloadingHadErrors == false )
		{
			buildAtlas();
		}
		else
		{
			promptRetry();
		}
	}

	void promptRetry()
	{
		downloadingHadErrors = false;
		DialogDataTwoButtons dialog = new DialogDataTwoButtons( Localization.Get("DialogMapDownloadingFailed"), dialogQuit, dialogRetry, Localization.Get("ButtonQuit"), Localization.Get("ButtonRetry"), true );
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogTwoButtons>( "Map Service", dialog, true, .7f );
	}

	void dialogQuit()
	{
#if UNITY_EDITOR
		UnityEditor.EditorApplication.isPlaying = false;
#else
		Application.Quit();
#endif
	}

	void dialogRetry()
	{
		runner.CallActionDelayed( RestartDownload, 1f );
	}

    void buildAtlas()
    {
		CustomAtlas newAtlas = new CustomAtlas();
		newAtlas.Init( spritesToAtlas );
		newAtlas.Save( atlasName, true );
		Singleton<ClandestineMap>.Instance.SetAtlas( newAtlas );
		OnAtlasDownloadComplete();
		if (atlasName.StartsWith("area_select"))
        {
            isNeedToSelectArea = true;
        }
        else
        {
            spritesToAtlas.Clear();
            newAtlas.Dispose();
            this.isDownloading = false;
        }
    }
    
	public void OnTileDownload( UnitySlippyMap.Tile tile, string spriteName, Texture2D texture )
	{
		bool tileExists = tilesToDownload.Contains( tile );
		if ( tileExists == true && !downloadedTiles.Contains( tile ) )
		{
			downloadedTiles.Add( tile );
			spritesToAtlas.Add( new AtlasSprite( spriteName, texture, tile.x, tile.y ) );
		}
	}

	public void RestartDownload()
	{
		downloadedTiles.Clear();
		spritesToAtlas.Clear();
		runner.StartCoroutine( startDownload() );
	}

}
