using UnityEngine;

// The starting scene, basically a splash screen. Once the game is ready to start it
// loads the next scene.
public class Startup : MonoBehaviour
{
    // Which scene to load.
    public string SceneToLoad = "GameStartup";
    
	private void Awake()
	{
        // Loading only continues when the OBB handler raises OnStartGame.
        HandleAndroidObb.OnStartGame += this.ContinueLoading;
	}
    
    private void ContinueLoading()
    {
        // Resets the time scale so the loaded scene runs at normal speed.
        Time.timeScale = 1;
        Application.targetFrameRate = 60;
        
        Localization.language = "English";
        
		if (Application.isEditor)
        {
            Application.runInBackground = false;
		} 
        
        Singleton<AnalyticsManager>.EnsureExists();

        // Figure out which (texture size) tk2d platform to use, based on the smaller of width/height.
        int resolution = Mathf.Min(Screen.width, Screen.height);
        string platform = string.Empty;
        if (resolution <= 320)
        {
            platform = "1x";
        }
        else if(resolution <= 900)
        {
            platform = "2x";
        }
        else if(resolution <= 1200)
        {
            platform = "3x";
        }
        else
        {
            platform = "4x";
        }
        
        tk2dSystem.CurrentPlatform = platform;

        Singleton<AnalyticsManager>.Instance.UnityLogTextureAtlasQuality(platform);
        Singleton<AnalyticsManager>.Instance.UnityLogScreenResolution(
            Screen.width.ToString() + "x" + Screen.height.ToString());

        // Hello world!
        Singleton<AnalyticsManager>.Instance.UnityLogFunnelEvent("AppStarted");

        // Loads the game.
        Application.LoadLevel(this.SceneToLoad);
    }
}
