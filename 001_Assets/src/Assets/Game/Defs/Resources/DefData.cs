/*
 * Holds every game definition as one serializable object: a single object each for match constants
 * and Navita abilities, a list per definition kind, and for most kinds a dictionary keyed by defId
 * that refers to the same objects as the list. DefDataManager fills it from the spreadsheet XML,
 * saves and loads it whole with BinaryFormatter, and answers all lookups from it. Clear empties
 * every list and dictionary and nulls both single objects, so the instance can be reused.
 */
using System.Collections.Generic;

[System.Serializable]
public class DefData
{
	/// <summary>
	/// Filled from the matchConstants and navitaAbilities worksheets rather than from rows of defs,
	/// so each is one object and not a collection.
	/// </summary>
	public DefMatchConstants matchConstants;
	public DefNavitaAbilities navitaAbilities;

	// lists
	public List<DefNavita> navitaList = new List<DefNavita>();
	public List<DefNavitaRank> navitaRankList = new List<DefNavitaRank>();
	public List<DefEdcArray> edcArrayList = new List<DefEdcArray>();
	public List<DefEdcArrayUpgrade> edcArrayUpgradeList = new List<DefEdcArrayUpgrade>();
	public List<DefEdcArrayUpgradeType> edcArrayUpgradeTypeList = new List<DefEdcArrayUpgradeType>();
	public List<DefAttackPriority> attackPriorityList = new List<DefAttackPriority>();
	public List<DefTargetMode> targetModeList = new List<DefTargetMode>();
	public List<DefBuffType> buffTypeList = new List<DefBuffType>();
	public List<DefMission> missionList = new List<DefMission>();
	public List<DefMissionType> missionTypeList = new List<DefMissionType>();
	public List<DefMatch> matchList = new List<DefMatch>();
	/// <summary>
	/// Game stat types and achievements have no dictionary. Their lists are indexed by defId
	/// directly, so a def's position in the list must equal its defId.
	/// </summary>
	public List<DefGameStatType> gameStatTypeList = new List<DefGameStatType>();
	public List<DefAchievement> achievementList = new List<DefAchievement>();

	// dictionaries
	public Dictionary<int, DefNavita> navitaDefDictionary = new Dictionary<int, DefNavita>();
	/// <summary>
	/// Each dictionary is filled together with its list, in row order, so both hold the same def
	/// objects.
	/// </summary>
	public Dictionary<int, DefNavitaRank> navitaRankDefDictionary = new Dictionary<int, DefNavitaRank>();
	public Dictionary<int, DefEdcArray> edcArrayDefDictionary = new Dictionary<int, DefEdcArray>();
	public Dictionary<int, DefEdcArrayUpgrade> edcArrayUpgradeDefDictionary = new Dictionary<int, DefEdcArrayUpgrade>();
	public Dictionary<int, DefEdcArrayUpgradeType> edcArrayUpgradeTypeDefDictionary = new Dictionary<int, DefEdcArrayUpgradeType>();
	public Dictionary<int, DefAttackPriority> attackPriorityDefDictionary = new Dictionary<int, DefAttackPriority>();
	public Dictionary<int, DefTargetMode> targetModeDefDictionary = new Dictionary<int, DefTargetMode>();
	public Dictionary<int, DefBuffType> buffTypeDefDictionary = new Dictionary<int, DefBuffType>();
	public Dictionary<int, DefMission> missionDefDictionary = new Dictionary<int, DefMission>();
	public Dictionary<int, DefMissionType> missionTypeDefDictionary = new Dictionary<int, DefMissionType>();
	public Dictionary<int, DefMatch> matchDefDictionary = new Dictionary<int, DefMatch>();

	/// <summary>
	/// Nulling the two single objects as well means a cleared instance reads as never loaded.
	/// </summary>
	public void Clear()
	{
		navitaList.Clear();
		navitaRankList.Clear();
		edcArrayList.Clear();
		edcArrayUpgradeList.Clear();
		edcArrayUpgradeTypeList.Clear();
		attackPriorityList.Clear();
		targetModeList.Clear();
		buffTypeList.Clear();
		missionList.Clear();
		missionTypeList.Clear();
		matchList.Clear();
		gameStatTypeList.Clear();
		achievementList.Clear();
		navitaDefDictionary.Clear();
		navitaRankDefDictionary.Clear();
		edcArrayDefDictionary.Clear();
		edcArrayUpgradeDefDictionary.Clear();
		edcArrayUpgradeTypeDefDictionary.Clear();
		attackPriorityDefDictionary.Clear();
		targetModeDefDictionary.Clear();
		buffTypeDefDictionary.Clear();
		missionDefDictionary.Clear();
		missionTypeDefDictionary.Clear();
		matchDefDictionary.Clear();
		matchConstants = null;
		navitaAbilities = null;
	}
}
