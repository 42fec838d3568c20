/*
 * A persistent singleton that owns an IGameCenterManager. It creates and initializes the desktop
 * implementation in Awake, exposes it statically through manager, and forwards Unity's enable and
 * disable callbacks to it, relying on Awake having run first. It also shows an achievement
 * notification built from a prefab.
 */
using UnityEngine;

public class GameCenterManagerBase : PersistentSingleton<GameCenterManagerBase>
{
	protected IGameCenterManager mManager;
	
	public static IGameCenterManager manager  { get { return Instance.mManager; } }
	
	//////////////////////////////////////////////////////////////////////////////
	// Built-in methods.
	//////////////////////////////////////////////////////////////////////////////
	
	public override void Awake()
	{
		base.Awake();
		
		Instance.mManager = new GameCenterManagerDesktop();
		Instance.mManager.Init();
	}
	
	public void OnEnable()
	{
		mManager.OnEnable();
	}
	
	public void OnDisable()
	{
		mManager.OnDisable();
	}

	public void ShowAchievementCompleteNotification( DefAchievement achievementDef )
	{
		// Loads the prefab from Resources by name, and the instance must carry an
		// AchievementNotification component.
		GameObject prefab = Resources.Load( "AchievementNotification" ) as GameObject;
		
		GameObject go = GameObject.Instantiate( prefab ) as GameObject;
		
		AchievementNotification notification = go.GetComponent< AchievementNotification >();
		notification.SetAchievementDef( achievementDef );

		NotificationManager.Instance.ShowNotification( notification, 0.5f, 2.0f, false );
	}
}
