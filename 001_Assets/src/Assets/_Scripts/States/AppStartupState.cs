using UnityEngine;

/// <summary>
/// handle setup of app / game launch
/// </summary>
public class AppStartupState : IState
{
    private bool isInitialized;

    /// <summary>
    /// startup state
    /// </summary>
    public void Enter(StateMachine runner)
    {
        // here we create session, which can start other systems
        Singleton<Session>.EnsureExists();

        Vector3 lla = Singleton<LocationService>.Instance.deviceLLA;
        Session.Log(string.Format("LLA: {0},{1},{2}", lla.x, lla.y, lla.z));

        #if UNITY_ANDROID
        if (!UnityEngine.Application.isEditor)
        {
            Singleton<AnalyticsManager>.Instance.UnityLogAndroidDeviceModel();
        }
#endif
        
        // find OS
        OperatingSystem.FindOperatingSystemAndVersion();

        Singleton<DefDataManager>.Instance.Load(false, true);

        // depends on defdata
        Singleton<PlayerDataManager>.EnsureExists();
        
        Singleton<GameCenterManagerBase>.EnsureExists();
        Singleton<IapManager>.EnsureExists();


        //Remove all match managers/gameobjects
        {
            var existingMatchMangers = Object.FindObjectsOfType<MatchManager>();

            for (int iManager = existingMatchMangers.Length - 1; iManager >= 0; iManager--)
            {
                Object.DestroyImmediate(existingMatchMangers[iManager].gameObject);
            }
        }

        Object.DestroyImmediate(Singleton<PathManager>.Instance.gameObject);

        //Turn on UI camera after Startup State is entered, but before it is complete. This ensures anything that needs depth in it initializes. For example- the logo gameobject inside the TK2DPrefabsStartup object.
        GameStateMachine.Instance.uiCamera.enabled = true;


        // initial instance so we can listen to it
        Singleton<ErrorHandler>.EnsureExists();
        
        // modals can make use of this manager
        Object.Instantiate(Resources.Load("GameManager") as GameObject);
        GameManager.EnsureExists();
        
        //we create the game operations hud - but we can't show it until the route state
		GameManager.Instance.CreateOperationsHud();
        GameManager.Instance.HideOperationsHud();

        //we create the game AreaSelect hud - but we can't show it until the route state or the game intro state
        GameManager.Instance.CreateAreaSelectHud();
        GameManager.Instance.HideAreaSelectHud();

        Object.Instantiate(Resources.Load("Operations") as GameObject);
        Operations.EnsureExists();
        Operations.Instance.gameObject.SetActive(false);

        Object.Instantiate(Resources.Load("DragMap") as GameObject);
        DragMap.EnsureExists();
        
        isInitialized = true;
    }
    
    /// <summary>
    /// breakdown for home state
    /// </summary>
    public void Exit()
    {
        GameStateMachine.Instance.uiCamera.enabled = false;
        GameManager.Instance.HideOperationsHud();
    }

    /// <summary>
    /// if our action states the state has finished, we return a jump to the next state or a change in display mode
    /// </summary>
    /// <returns>choose next dog state</returns>
    public int Update(float delta)
    {
        if (isInitialized)
        {
            return GameStateType.TitleScreen;
        }

        return GameStateType.None;
    }
}
