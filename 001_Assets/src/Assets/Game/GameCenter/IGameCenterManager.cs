public interface IGameCenterManager
{
	void Init();
	void OnEnable();
	void OnDisable();
	void ReportAchievementComplete(DefAchievement achievementDef);
	void ReportAchievementProgress(DefAchievement achievementDef, float progressPercentage);
	void ShowAchievements();
	void SyncAllAchievements();
	bool showAchievementButton { get; }
}
