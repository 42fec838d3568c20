/*
 * An achievement definition with private setters, so its values can be assigned only inside the
 * class or through reflection such as DefBase.SetProperty. The display text, icon sprite name and
 * Game Center ID are derived from defId and the stored fields, and progress is fetched from the
 * player data singleton.
 */
using System;

[Serializable]
public class DefAchievement : DefBase
{
	public const string GAMECENTER_GAME_NAME = "com.telnebex.clandestine.";

	public int defId
	{
		get;
		private set;
	}

	public bool isUsed
	{
		get;
		private set;
	}

	public int gameStatTypeDefId
	{
		get;
		private set;
	}

	public int requiredValue
	{
		get;
		private set;
	}

	public int achievementPoints
	{
		get;
		private set;
	}

	public string gameCenterIdSuffix
	{
		get;
		private set;
	}

	public string googlePlayId
	{
		get;
		private set;
	}

	public bool inGameCenter
	{
		get;
		private set;
	}

	public bool inGooglePlay
	{
		get;
		private set;
	}

	public string name
	{
		get
		{
			return Localization.Get("AchievementName_{0}", this.defId);
		}
	}

	public string description
	{
		get
		{
			// The "[value]" placeholder is replaced with requiredValue, so a required value of 10
			// appears as "10".
			return Localization.Get("AchievementDesc_{0}", this.defId).Replace("[value]", this.requiredValue.ToString());
		}
	}

	public string gameCenterId
	{
		get
		{
			// The full ID is the constant prefix followed directly by the suffix, with no
			// separator added.
			return string.Format("{0}{1}", GAMECENTER_GAME_NAME, this.gameCenterIdSuffix);
		}
	}

	public string iconSpriteName
	{
		get
		{
			return "achievement_" + this.defId.ToString();
		}
	}

	public DataAchievement achievementData
	{
		get
		{
			return Singleton<PlayerDataManager>.Instance.GetAchievementData(this.defId);
		}
	}
}
