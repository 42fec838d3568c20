//
//  GameCenterManagerDesktop.cs
//

using UnityEngine;


/// <summary>
/// IGameCenterManager with no backend on desktop. Reports only show the local notification and mark
/// the achievement data as synced.
/// </summary>
public class GameCenterManagerDesktop : IGameCenterManager
{	
	public GameCenterManagerDesktop()
    {
    }
	
	public void Init()
	{
	}

	// This not used on desktop platforms
	public bool gameCenterActive { get { return false; } }

	//----------------------------------------------------------------------
	// Overrides for IGameCenterManager
	//----------------------------------------------------------------------

	public void OnEnable()
	{
	}
	
	public void OnDisable()
	{
	}

	public void ReportAchievementComplete(DefAchievement achievementDef)
	{
        Singleton<GameCenterManagerBase>.Instance.ShowAchievementCompleteNotification(achievementDef);
        // Since this backend is a dummy, set the data to synced so it doesn't attempt to sync all data at every program launch
        achievementDef.achievementData.syncedInGameCenter = true;
    }

	/// <summary>
	/// Progress is marked synced without any notification; only completion shows one.
	/// </summary>
	public void ReportAchievementProgress(DefAchievement achievementDef, float progressPercentage)
	{
        // Since this backend is a dummy, set the data to synced so it doesn't attempt to sync all data at every program launch
        achievementDef.achievementData.syncedInGameCenter = true;
	}

	public void ShowAchievements()
	{
	}

	public void ResetAchievements()
	{
	}

    /// <summary>
    /// Only used achievements whose flag is still false are passed to SyncWithGameCenter. Since
    /// reports here always set the flag, each achievement is picked up here until it is reported
    /// once.
    /// </summary>
    public void SyncAllAchievements()
    {
        int synced = 0;
        foreach(DefAchievement achievementDef in Singleton<DefDataManager>.Instance.GetAchievementDefs())
        {
            if(achievementDef.isUsed)
            {
                DataAchievement achievementData = achievementDef.achievementData;
                if(achievementData.syncedInGameCenter == false)
                {   
                    achievementData.SyncWithGameCenter();
                    synced++;
                }
            }
        }
    }

	// This is not used on desktop platforms.
    public bool showAchievementButton
    {
        get
        {
            return false;
        }
    }
}
