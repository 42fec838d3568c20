/*
 * Keeps the player's saved state as a singleton: account settings shared by every save slot, plus
 * a set of per-slot game saves, one of which is active at a time. Awake starts the play-time clock
 * and runs LoadData, which either opens the existing file or builds default slots, then migrates
 * saves, checks tip data against defs, applies audio volumes, starts the title playlist, caches
 * achievement values and raises OnSaveDataLoaded. Most flag, stat, nanos, array-equip and location
 * accessors read and write mActiveGameSave, so LoadData or SetActiveGameSave must have run first.
 * Stat changes are copied into a live Match when one exists and passed on for achievement checks.
 * Serializable helper classes at the end hold account settings, achievement progress and per-array
 * unlock and upgrade state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PlayerDataManager : PersistentSingleton<PlayerDataManager>
{
	//
	//Non-serialized Data
	//
	
	private const int GAME_SAVE_VERSION = 1;
	/// <summary>
	/// Joined with the extension below under Application.persistentDataPath to give the save path
	/// built by fileNameAndPath.
	/// </summary>
	private const string GAME_SAVE_NAME = "clandestine_save";
	public const string GAME_SAVE_FILE_EXTENSION = "cas";
	/// <summary>
	/// Number of slots built for a fresh file, and the bound that anySaveFileHasBeenUsed walks.
	/// </summary>
	public const int NUM_SAVE_SLOTS = 3;
	private const int DEFAULT_SAVE_SLOT = 0;
	/// <summary>
	/// Cap applied by UnlockEdcArraySlots, so edcArraySlotsUnlocked never goes above this through
	/// that method.
	/// </summary>
	public const int MAX_EDC_ARRAY_SLOTS = 4;
	
	/// <summary>
	/// Start of the current play-time interval: SaveData adds the seconds since it to APP_TIME and
	/// then resets it, and resuming from background resets it again.
	/// </summary>
	private DateTime mPrevDateTime;
	
	/// <summary>
	/// Slot that every per-game accessor works on; it is null until LoadData assigns one.
	/// </summary>
	private GameSave mActiveGameSave;
	private AchievementManager mAchievementManager;
	private GameSaveManager mGameSaveManager;
	
	/// <summary>
	/// Set when the file on disk was written by a newer save version than this build knows;
	/// SaveData then returns without writing.
	/// </summary>
	private bool mSaveDataIsNewerThanGameSaveVersion;
	
	/// <summary>
	/// Raised at the end of LoadData, after the data has been loaded or created and then written.
	/// </summary>
	public static event EventManager.VoidDelegate OnSaveDataLoaded;
	
	
	//
	//Non serialized functions
	//
	
	
	public void CheckForEndOfGameRestartPhone()
	{
		// Scans every slot, not just the active one. Any slot whose END_OF_GAME_COMPLETE flag is
		// true gets END_OF_GAME_COMPLETE_AND_APP_QUIT set. The file is written once, and only if
		// at least one slot changed.
		bool saveData = false;
		
		if (mGameSaveManager != null)
		{
			foreach (var saveFile in mGameSaveManager.gameSaves)
			{
				if (saveFile != null && saveFile.flags.ContainsKey(FlagType.END_OF_GAME_COMPLETE))
				{
					if (saveFile.flags[FlagType.END_OF_GAME_COMPLETE] == true)
					{
						// Because || short-circuits, the dictionary is indexed only when the key
						// exists, so a missing key counts as false and does not throw.
						if ((saveFile.flags.ContainsKey(FlagType.END_OF_GAME_COMPLETE_AND_APP_QUIT)) == false ||
							(saveFile.flags[FlagType.END_OF_GAME_COMPLETE_AND_APP_QUIT]) == false)
						{
							saveFile.flags[FlagType.END_OF_GAME_COMPLETE_AND_APP_QUIT] = true;
							saveData = true;
						}
					}
				}
			}
		}

		if (saveData)
		{
			// A single save is enough here, because SaveData writes through the manager that holds
			// every slot.
			PlayerDataManager.Instance.SaveData();
		}
	}
	
	//
	//Events
	//
	
	public void TriggerSaveDataLoaded()
	{
		// The null check skips the call when nothing has subscribed.
		if (OnSaveDataLoaded != null)
		{
			OnSaveDataLoaded();
		}
	}
	
	//
	//Native Unity functions
	//
	
	public override void Awake()
	{
		base.Awake();
		
		// The clock starts before LoadData, because LoadData's SaveData calls measure elapsed time
		// from this value.
		mPrevDateTime = DateTime.Now;
		
		LoadData();
	}
	
	
	//
	//Local functions
	//
	
	private void LoadData()
	{
		//
		//If there is no file in storage, then call
		//the functions to populate the data with default values
		//
		
		//if the save data doesn't exist yet, we need to create it and populate it with initial values
		//otherwise we need to load the exisiting data and load it into memory
		mGameSaveManager = new GameSaveManager(fileNameAndPath);
		
		// With an existing file, slot 0 becomes active by direct assignment rather than through
		// SetActiveGameSave; its achievement values are cached later by FinalInit.
		if (mGameSaveManager.dataExists)
		{
			mActiveGameSave = mGameSaveManager.gameSaves[DEFAULT_SAVE_SLOT];
			mActiveGameSave.DumpSaveData();
		}
		else
		{
			// First launch: builds NUM_SAVE_SLOTS default slots, activates slot 0, may switch the
			// language to French, and writes the file straight away.
			mGameSaveManager.CreateNewSaveData(GAME_SAVE_VERSION, NUM_SAVE_SLOTS);
			
			SetActiveGameSave(DEFAULT_SAVE_SLOT);
			
			// Only French is detected from the device; any other system language keeps the
			// language already in the new account data.
			if ( Application.systemLanguage == SystemLanguage.French )
			{
				SetLanguage(Language.French);
			}
			
			//Save the file to disk, so that the file will exist next time we open the game
			SaveData();
		}
		
		// Compares the stored version with this build's. For example, a file at version 2 read by
		// this build at version 1 sets the flag, and every later SaveData returns without writing.
		if (mGameSaveManager.accountData.saveFileVersion > GAME_SAVE_VERSION)
		{
			mSaveDataIsNewerThanGameSaveVersion = true;
		}
		
		// Save migration runs before the tip check and FinalInit, so both work on the migrated
		// data.
		GameSaveUpdates.Update(mGameSaveManager.accountData, mGameSaveManager.gameSaves, GAME_SAVE_VERSION);
		
		CheckDefChanges();

		// Volumes come from account data before the title playlist starts below.
		UpdateMusicVolume();
		UpdateSoundVolume();
		
		DarkTonic.MasterAudio.PlaylistController.Instances[0].StartPlaylist("TitleScreen");
	
		// Caches achievement values, reapplies the stored language and saves.
		FinalInit();
		
		// Listeners are told only after FinalInit has written the file.
		TriggerSaveDataLoaded();
		
	}
	
	public Language GetLanguage()
	{
		// The language is stored as an int, so this cast depends on Language's numeric values
		// matching what was saved.
		return (Language)mGameSaveManager.accountData.currentLanguage;
	}

	public void SetLanguage(Language language)
	{

		// Any value other than English is treated as French, both in the saved int and in the
		// Localization string.
		if ( language == Language.English )
		{
			mGameSaveManager.accountData.currentLanguage = (int) Language.English;
			Localization.language = "English";
		}
		else
		{
			mGameSaveManager.accountData.currentLanguage = (int) Language.French;
			Localization.language = "French";	
		}

		// Every language change writes the file, including the one FinalInit makes at startup.
		SaveData();
	}

	public void ResetSaveData(int slotIndex)
	{		
		// The old slot's uniqueId becomes the prefix of the new id. For example, uniqueId "abc" in
		// slot 1 gives "abc_1".
		string uniqueId = mGameSaveManager.gameSaves[slotIndex].uniqueId;
		
		GameSave gameSave = new GameSave();
		gameSave.InitWithDefaults(String.Format("{0}_{1}", uniqueId, slotIndex), slotIndex);
		// The slot's GameSave object is replaced, not cleared, so any reference to the old object
		// held elsewhere still points at the discarded data.
		mGameSaveManager.gameSaves[slotIndex] = gameSave;
		
		SetActiveGameSave(slotIndex);

		// Restarting the clock keeps play time from before the reset out of the fresh slot's
		// APP_TIME.
		mPrevDateTime = DateTime.Now;

		// FinalInit also saves, so the reset reaches disk at once.
		FinalInit();

	}

	public void SetActiveGameSave(int slotIndex)
	{
		
		// Changes which slot all per-game accessors use. The achievement manager is created on
		// first use and its values are re-cached from the new slot.
		mActiveGameSave = mGameSaveManager.gameSaves[slotIndex];
		
		if (mAchievementManager == null)
		{
			mAchievementManager = new AchievementManager();
		}
		
		mAchievementManager.CacheValues(mActiveGameSave.AchievementData);
		
	}
	
	public void SaveData()
	{
		if (mSaveDataIsNewerThanGameSaveVersion)
		{
			//Don't overwrite the latest save content with obsolete game data
			return;
		}
		
		if (mActiveGameSave != null)
		{
			//Track the amount of time the player has played the game
			var diff = DateTime.Now.Subtract(mPrevDateTime);
			// Elapsed time is rounded to whole seconds, so 2.6 s adds 3 to APP_TIME. The clock
			// resets even when the stat is not updated, so time spent before a slot is used is
			// never counted later.
			int elapsedTime = Mathf.RoundToInt((float)diff.TotalSeconds);
			mPrevDateTime = DateTime.Now;

			//Only track app time once the player has played the game and generated some save content
			if (FlagIsSet(FlagType.SAVE_FILE_HAS_BEEN_USED))
			{
				// FlagIsSet in the condition above adds a missing SAVE_FILE_HAS_BEEN_USED key as
				// false before returning.
				ModifyStat(GameStatType.APP_TIME, elapsedTime);
			}
		}
		
		// Reached even when no slot is active, so account-only changes are still written.
		mGameSaveManager.Save();
	}

	private string fileNameAndPath
	{
		get
		{
			// Gives, for example, "<persistentDataPath>/clandestine_save.cas".
			return string.Format("{0}/{1}.{2}", Application.persistentDataPath, GAME_SAVE_NAME, GAME_SAVE_FILE_EXTENSION);
		}
	}
	
	
	private void CheckDefChanges()
	{
		
		// Tests each slot's tip count for inequality with the def tip count, so a mismatch in
		// either direction resets that slot's tip data.
		foreach (var gameSave in mGameSaveManager.gameSaves)
		{
			//Check if there are more tips in defs than there are in the player save data
			//If so, re-init the tip save data
			if (gameSave.tipsData.indices.Count != Singleton<DefDataManager>.Instance.GetTips().Count)
			{
				gameSave.tipsData.Init();
			}
		}
		
	}
	
	private void FinalInit()
	{
		// Same lazy creation as in SetActiveGameSave; this is needed on the load path, where slot
		// 0 was assigned directly.
		if (mAchievementManager == null)
		{
			mAchievementManager = new AchievementManager();
		}
		
		mAchievementManager.CacheValues(mActiveGameSave.AchievementData);
		
		// Re-applies the stored language so Localization matches the save; SetLanguage saves once,
		// and SaveData below saves again.
		SetLanguage((Language)mGameSaveManager.accountData.currentLanguage);
		
		SaveData();
	}
	
	public string nextTip
	{
		get
		{
			// Taken from the active slot's tip data.
			return mActiveGameSave.tipsData.nextTip;
		}
	}
	
	public bool FlagIsSet(FlagType flagType)
	{
		// Reading a flag that is absent inserts it as false, so a read can grow the slot's flag
		// dictionary; the method returns false in that case.
		bool value = false;
		
		if (mActiveGameSave.flags.TryGetValue(flagType, out value) == false)
		{
			//We accept not having the flag in the keys list
			mActiveGameSave.flags.Add(flagType, false);
			value = false;
		}
		
		return value;
	}
	
	public void SetFlag(FlagType flagType)
	{
		// Adds the key as true when absent and overwrites it otherwise, so the flag ends up true
		// either way.
		bool value = false;
		
		if (mActiveGameSave.flags.TryGetValue(flagType, out value) == false)
		{
			mActiveGameSave.flags.Add(flagType, true);
		}
		
		else
		{
			mActiveGameSave.flags[flagType] = true;
		}
	}
	
	public void ClearFlag(FlagType flagType)
	{
		// An absent flag is added as false, so after the call the key always exists in the active
		// slot.
		bool value = false;
		
		if (mActiveGameSave.flags.TryGetValue(flagType, out value) == false)
		{
			//We accept not having the flag in the keys list
			mActiveGameSave.flags.Add(flagType, false);
		}
		else
		{
			mActiveGameSave.flags[flagType] = false;
		}
	}
	
	//
	//Game Flags
	//
	
	public void ClearTutorialFlags()
	{
		
		int numFlags = 0;
		
		// Each tutorial completion flag is stored as false in the active slot, so these tutorials
		// read as not completed.
		ClearFlag(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_BUILD_PULSAR_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_POINT_ZERO_DAMAGE_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_REPAIR_PULSAR_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_SALVAGE_PULSAR_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_FOCUS_PORTAL_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_FIX_BROKEN_CHAIN_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_ENTER_AR_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_USE_AR_ABILITY_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_EQUIP_ARRAY_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_UPGRADE_ARRAY_COMPLETE);
		numFlags++;
		ClearFlag(FlagType.TUTORIAL_PULSAR_BUTTON_COMPLETE);
		numFlags++; 

		// These counters go back to zero in the active slot and, through SetStat, in a running
		// match's stats; no achievement check runs for them.
		Singleton<PlayerDataManager>.Instance.SetStat(GameStatType.RECON_ABILITIES_USED, 0);

		Singleton<PlayerDataManager>.Instance.SetStat(GameStatType.PULSARS_BUILT, 0);
		Singleton<PlayerDataManager>.Instance.SetStat(GameStatType.PULSARS_REPAIRED, 0);
		Singleton<PlayerDataManager>.Instance.SetStat(GameStatType.PULSARS_SALVAGED, 0);
	
		Singleton<PlayerDataManager>.Instance.SetStat(GameStatType.EDC_ARRAYS_SALVAGED, 0);

	}
	
	public void ClearNavitaIntroFlags()
	{
		// Each intro flag is stored as false in the active slot.
		ClearFlag(FlagType.SCRAMBLER_INTRO);
		ClearFlag(FlagType.BLOCKADER_INTRO);
		ClearFlag(FlagType.DEADBOLT_INTRO);
		ClearFlag(FlagType.HARVESTER_INTRO);
		ClearFlag(FlagType.PROLIFERATOR_INTRO);
		ClearFlag(FlagType.SCOURGER_INTRO);

	}

	//
	//Stats
	//
	
	public void ModifyAchievementPointsStat(int delta)
	{
		// Changes the stat without the match copy or the achievement check that ModifyStat
		// performs.
		mActiveGameSave.statsData.ModifyValue(GameStatType.ACHIEVEMENT_POINTS, delta);
	}
	
	public int ReadStat(int statType)
	{
		// This int overload casts to GameStatType; DataAchievement.SyncWithGameCenter calls it
		// with a def's stat id.
		return mActiveGameSave.statsData.ReadValue((GameStatType)statType);
	}
	
	public int ReadStat(GameStatType statType)
	{
		return mActiveGameSave.statsData.ReadValue(statType);
	}
	
	
	public void SetStat(GameStatType statType, int value)
	{
		// Writes the slot's stat and, if a Match instance exists, the match's copy. Unlike
		// ModifyStat, no achievement check runs.
		mActiveGameSave.statsData.WriteValue(statType, value);
		if (Match.HasPrivateInstance())
		{
			Match.Instance.dataStats.WriteValue(statType, value);
		}
	}

	/// <summary>
	/// Raised after nanos are awarded or spent, with the new balance and the amount moved.
	/// </summary>
	public static event NanosModified OnNanosModified;
	private void TriggerNanosModified(int totalNanos, int delta)
	{
		if (OnNanosModified != null)
		{
			OnNanosModified(totalNanos, delta);
		}
	}

	/// <summary>
	/// Spending also passes a positive amount, so the sign of delta does not show the direction;
	/// compare totals for that.
	/// </summary>
	public delegate void NanosModified(int totalNanos, int delta);
		
	public void ModifyStat(GameStatType statType, int delta)
	{
		// Order: slot stat first, then the match copy if a match exists, then an achievement check
		// for this stat.
		mActiveGameSave.statsData.ModifyValue(statType, delta);
		if (Match.HasPrivateInstance())
		{
			Match.Instance.dataStats.ModifyValue(statType, delta);
		}

		mAchievementManager.CheckAchievementProgress((int)statType);
	}
	
	public void ModifyStatIfLarger(GameStatType statType, int value)
	{
		// The achievement check runs only when the slot value actually changed. The match copy is
		// updated separately, whatever the slot result was.
		if (mActiveGameSave.statsData.WriteValueIfLarger(statType, value))
		{
			mAchievementManager.CheckAchievementProgress((int)statType);
		}
		if (Match.HasPrivateInstance())
		{
			Match.Instance.dataStats.WriteValueIfLarger(statType, value);
		}
	}

	public void ModifyStatIfSmaller(GameStatType statType, int value)
	{
		// Mirror of ModifyStatIfLarger: the check runs only if the smaller value replaced the
		// slot's stat.
		if (mActiveGameSave.statsData.WriteValueIfSmaller(statType, value))
		{
			mAchievementManager.CheckAchievementProgress((int)statType);
		}
		if (Match.HasPrivateInstance())
		{
			Match.Instance.dataStats.WriteValueIfSmaller(statType, value);
		}
	}

	public void RecordAchievementSyncSuccess(string achievementId)
	{
		mAchievementManager.RecordAchievementSyncSuccess(achievementId);
	}

	public void UpdateStatsBeforeBattle()
	{
		mAchievementManager.UpdateStatsBeforeBattle();
	}
	
	public void UpdateStatsAfterBattle()
	{
		// Passes the MATCH_PLAYTIME stat read from the current Match instance.
		mAchievementManager.UpdateStatsAfterBattle(Match.Instance.dataStats.ReadValue(GameStatType.MATCH_PLAYTIME));
	}
	
	public void CheckAddedAchievements()
	{
		mAchievementManager.CheckAchievementProgressAddedInUpdate();
	}
	
	//
	//Nanos
	//
	
	public void AwardNanos(int nanos)
	{
		// Adds to the balance, counts NANOS_EARNED (which runs an achievement check), then
		// notifies listeners. For example, 100 held plus 50 awarded sends (150, 50).
		mActiveGameSave.nanos += nanos;
		
		ModifyStat(GameStatType.NANOS_EARNED, nanos);
		
		TriggerNanosModified(mActiveGameSave.nanos, nanos);
	}
	
	private void SpendNanos(int nanos)
	{
		//This shouldn't happen
		if (mActiveGameSave.nanos < nanos)
		{
			// When funds are short it logs and returns, leaving the balance, stats and listeners
			// untouched.
			Debug.LogError("Attempted to spend {0} nanos but player only has {1} nanos, how did this happen?", nanos, mActiveGameSave.nanos);
			return;
		}
		
		mActiveGameSave.nanos -= nanos;
		
		ModifyStat(GameStatType.NANOS_SPENT, nanos);
		
		TriggerNanosModified(mActiveGameSave.nanos, nanos);
	}

	public bool CanAfford(int nanos)
	{
		// An equal balance counts as affordable, so 30 nanos can pay a cost of 30.
		if (mActiveGameSave.nanos >= nanos)
			return true;
		else
			return false;
	}
	
	public void PurchaseEdcArrayUpgrade(DefEdcArrayUpgrade edcArrayUpgradeDef)
	{
		// The upgrade data comes from the def object; the array def is used only for the log line
		// below.
		DataEdcArrayUpgrade edcArrayUpgradeData = edcArrayUpgradeDef.edcArrayUpgradeData;
		DefEdcArray def = Singleton<DefDataManager>.Instance.GetEdcArrayDef(edcArrayUpgradeDef.edcArrayDefId);
		
		//This shouldn't happen
		if (edcArrayUpgradeData.numPurchased >= edcArrayUpgradeDef.maxLevel)
		{
			return;
		}
		
		//Decrement the player's nanos based on the cost
		int nanosCost = edcArrayUpgradeDef.GetCost(edcArrayUpgradeData.numPurchased);
		// The cost is looked up by how many levels are already bought. With 2 purchased it charges
		// GetCost(2), and the count is raised to 3 only afterwards.
		SpendNanos(nanosCost);

		Singleton<AnalyticsManager>.Instance.UnityLogNanosSpent(nanosCost, "Upgrades");
		
		//Apply upgrade to the EDC array
		edcArrayUpgradeData.numPurchased++;
		
		Session.Log(string.Format("Array upgrade purchased: {0} ({1}) for {2} ({3}), {4} nanos, cur level: {5}", 
		                          edcArrayUpgradeDef.defId, edcArrayUpgradeDef.name, 
		                          def.defId, def.name, nanosCost, edcArrayUpgradeData.numPurchased, edcArrayUpgradeData.numPurchased));

		Session.Log(string.Format("Nanos: {0}", curNanos));
	}
	
	public void UnlockEdcArray(int defId)
	{
		// Sets the stored unlock bit on the active slot's array data and raises NEW_ARRAY_UNLOCKED
		// so the flag can be tested later.
		GetEdcArrayData(defId).isUnlocked = true;
		SetFlag(FlagType.NEW_ARRAY_UNLOCKED);
		Singleton<AnalyticsManager>.Instance.UnityLogArrayUnlocked(Singleton<DefDataManager>.Instance.GetEdcArrayDef(defId));
		Session.Log(string.Format("Array unlocked: {0} -> ({1})", defId, Singleton<DefDataManager>.Instance.GetEdcArrayDef(defId).name));
	}
	
	public void UnlockEdcArraySlots(int numSlots)
	{
		// Adds, then clamps. For example, 3 unlocked plus 2 gives 5, which is capped to 4.
		mActiveGameSave.edcArraySlotsUnlocked += numSlots;
		
		if (mActiveGameSave.edcArraySlotsUnlocked > MAX_EDC_ARRAY_SLOTS)
		{
			mActiveGameSave.edcArraySlotsUnlocked = MAX_EDC_ARRAY_SLOTS;
		}

		Singleton<AnalyticsManager>.Instance.UnityLogArraySlotUnlocked(mActiveGameSave.edcArraySlotsUnlocked);
	}
	
	public int NumberOfUnlockedEdcArraySlots()
	{
		return mActiveGameSave.edcArraySlotsUnlocked;
	}
	
	public List<DefEdcArray> GetUnlockedEdcArrays()
	{
		// Collects every def except displayOrder 0, sorts by displayOrder, then drops locked ones.
		// Locking is read through isUnlocked, so owned purchasable arrays count as unlocked.
		List<DefEdcArray> list = new List<DefEdcArray>();
		
		foreach (var def in Singleton<DefDataManager>.Instance.GetEdcArrayDefs())
		{
			//Exclude no array (0)
			if (def.displayOrder != 0)
			{
				list.Add(def);
			}
		}
		
		list.Sort(SortEdcArraysByDisplayOrder);
		
		list.RemoveAll(x => x.edcArrayData.isUnlocked == false);
		
		return list;
	}
	
	/// <summary>
	/// Ascending comparison on displayOrder for List.Sort. Equal orders return 0, and since
	/// List.Sort is not stable, their relative order is not fixed.
	/// </summary>
	public static int SortEdcArraysByDisplayOrder(DefEdcArray def1, DefEdcArray def2)
	{
		if (def1.displayOrder < def2.displayOrder)
		{
			return -1;
		}
		else if (def1.displayOrder == def2.displayOrder)
		{
			return 0;
		}
		else
		{
			return 1;
		}
	}
	
	public int curNanos
	{
		get
		{
			return mActiveGameSave.nanos;
		}
	}
	
	public void SetGameOriginSelected()
	{
		// Only marks the origin as chosen; the coordinates themselves are written through
		// gameOriginLLA.
		mActiveGameSave.locationData.isOriginSet = true;
	}
	
	public Vector3 gameOriginLLA
	{
		get
		{
			// Packs latitude, longitude and altitude into x, y and z; the setter unpacks them in
			// the same order.
			return new Vector3(mActiveGameSave.locationData.latitude, mActiveGameSave.locationData.longitude, mActiveGameSave.locationData.altitude);
		}
		set
		{
			mActiveGameSave.locationData.latitude = value.x;
			mActiveGameSave.locationData.longitude = value.y;
			mActiveGameSave.locationData.altitude = value.z;
		}
	}
	
	public string StatNames(bool includeAll=false)
	{
		// includeAll is passed straight through to the stats data.
		return mActiveGameSave.statsData.GetStatNames(includeAll);
	}
	
	public string StatValues(bool includeAll=false)
	{
		return mActiveGameSave.statsData.GetStatValues(includeAll);
	}

	public string StatsAsString()
	{
		return mActiveGameSave.statsData.ToString();
	}

	public void DumpStats()
	{
		mActiveGameSave.statsData.DumpStats();
	}
	
	public int activeSaveGameIndex
	{
		get
		{
			return mActiveGameSave.saveSlotIndex;
		}
	}
	
	public DataMatch highestUnlockedMatchData
	{
		get
		{
			//Iterate the match defs in reverse to see which match is the highest unlocked
			List<DefMatch> defs = Singleton<DefDataManager>.Instance.GetMatchDefs();
			// Walks the match defs from last to first, so the highest index with an unlocked match
			// wins. With matches 0 to 2 unlocked out of 5, it returns match 2's data; with none
			// unlocked, it logs and returns null.
			for (int i = (defs.Count-1); i >= 0; --i)
			{
				DefMatch def = defs[i];
				if (def.matchData.isUnlocked)
				{
					return def.matchData;
				}
			}
			Debug.LogError("PlayerDataManager.highestUnlockedMatchData could not find any unlocked matches");
			return null;
		}
	}
	
	public List<DefEdcArray> GetEquippedEdcArrayDefs()
	{
		// Follows the order of the equipped list, skipping -1 (empty) and any def whose data is
		// not marked equipped. The whole list is walked, not only the unlocked slots.
		List<DefEdcArray> arrays = new List<DefEdcArray>();
		
		List<int> arrayIds = GetEquippedEdcArrayDefIds();
		
		foreach (int id in arrayIds)
		{
			if (id != -1)
			{
				DefEdcArray def = Singleton<DefDataManager>.Instance.GetEdcArrayDef(id);
				if (def.edcArrayData.isEquipped)
				{
					arrays.Add(def);
				}
			}
		}
		
		return arrays;
	}

	public int GetNumberOfUpgradesEquipped()
	{
		// Sums purchased upgrade levels over the arrays that GetEquippedEdcArrayDefs returns.
		int numUpgrades = 0;

		List<DefEdcArray> arrays = GetEquippedEdcArrayDefs();

		foreach (DefEdcArray def in arrays)
		{
			numUpgrades = numUpgrades + def.GetNumUpgradesPurchased();
		}

		return numUpgrades;
	}
	
	//Return the array data for a given array def ID
	public DataEdcArray GetEdcArrayData(int edcArrayDefId)
	{
		// Logs and returns null when the id has no entry in the active slot.
		DataEdcArray dataEdcArray = null;
		
		if (mActiveGameSave.EdcArrayData.TryGetValue(edcArrayDefId, out dataEdcArray) == false)
		{
			Debug.LogError("PlayerDataManager.GetEdcArrayData could not find DataEdcArray with def ID {0}", edcArrayDefId);
		}
		
		return dataEdcArray;
	}
	
	public DataMission GetMissionData(int missionDefId)
	{
		// Same lookup pattern as GetEdcArrayData: logs and returns null when the id is absent.
		DataMission dataMission = null;
		
		if (mActiveGameSave.MissionData.TryGetValue(missionDefId, out dataMission) == false)
		{
			Debug.LogError("PlayerDataManager.GetMissionData could not find DataMission with def ID {0}", missionDefId);
		}
		
		return dataMission;
	}
	
	public DataLocation GetLocationData()
	{
		return mActiveGameSave.locationData;
	}

	public DataMatch GetMatchData(int matchDefId)
	{
		// Logs and returns null when the active slot has no entry for this match def id.
		DataMatch dataMatch = null;
		
		if (mActiveGameSave.MatchData.TryGetValue(matchDefId, out dataMatch) == false)
		{
			Debug.LogError("PlayerDataManager.GetMatchData could not find DataMatch with def ID {0}", matchDefId);
		}
		
		return dataMatch;
	}
	
	public bool CampaginGenerated
	{
		get
		{
			return mActiveGameSave.campaignGenerated;
		}
		set
		{
			mActiveGameSave.campaignGenerated = value;
		}
	}
	
	//
	//App state functions
	//
	
	void OnApplicationPause(bool pause)
	{
		// Going to background saves, which also adds play time. Resuming logs the time spent away
		// and resets the clock, so background time never reaches APP_TIME.
		if (pause)
		{
			Session.Log("App sent to background");
			SaveData();
		}
		else
		{
			var diff = DateTime.Now.Subtract(mPrevDateTime);
			float elapsedTime = (float)diff.TotalSeconds;
			Session.Log(String.Format("App resumed from background, was backgrounded for {0} seconds", elapsedTime));
			mPrevDateTime = DateTime.Now;
		}
	}
	
	public override void OnApplicationQuit()
	{
		// Saves before the base quit handling runs.
		SaveData();
		base.OnApplicationQuit();
	}
	
	public DataAchievement GetAchievementData(int achievementDefId)
	{
		// The achievement def id is used directly as a list position in the active slot's
		// achievement data.
		if (achievementDefId >= mActiveGameSave.AchievementData.Count)
		{
			Debug.LogError("PlayerDataManager.GetAchievementData could not find DataAchievement with def ID {0}", achievementDefId);
		}
		
		return mActiveGameSave.AchievementData[achievementDefId];
		
	}

	public List<int> GetEquippedEdcArrayDefIds()
	{
		// Returns the slot's live list, in which -1 marks an empty slot, so a caller's edits
		// change the save directly.
		return mActiveGameSave.equippedEdcArrays;
	}
	
	public void EquipEdcArrayInSlot(int edcArrayDefId, int slotIndex)
	{
		//Get the array
		DataEdcArray dataEdcArray = mActiveGameSave.EdcArrayData[edcArrayDefId];
		
		// This method indexes the dictionaries directly, so an unknown id throws
		// KeyNotFoundException instead of logging the way GetEdcArrayData does.
		DefEdcArray def = dataEdcArray.edcArrayDef;
		
		//Unequip other array first
		int otherArrayId = mActiveGameSave.equippedEdcArrays[slotIndex];
		// Swapping: any array already in the target slot is marked unequipped before its id is
		// overwritten below.
		if (otherArrayId != -1)
		{
			DataEdcArray otherDataEdcArray = mActiveGameSave.EdcArrayData[otherArrayId];
			otherDataEdcArray.isEquipped = false;
			
			Session.Log(string.Format("Array unequipped while swapping: {0} ({1}) from slot {2}", otherArrayId, otherDataEdcArray.edcArrayDef.name, slotIndex));
		}
		
		//Tag the array as equipped
		dataEdcArray.isEquipped = true;
		
		//Put the array id in the player's array set
		mActiveGameSave.equippedEdcArrays[slotIndex] = edcArrayDefId;
		
		// After logging, each equip adds 1 to NUM_TIMES_ARRAY_EQUIPPED, which also runs an
		// achievement check.
		Session.Log(string.Format("Array equipped: {0} ({1}) in slot {2}", edcArrayDefId, def.name, slotIndex));
		
		// track number of times array has been equipped
		ModifyStat(GameStatType.NUM_TIMES_ARRAY_EQUIPPED, 1);
	}
	
	public int UnequipEdcArray(int edcArrayDefId)
	{
		//Get the array
		DataEdcArray dataEdcArray = mActiveGameSave.EdcArrayData[edcArrayDefId];
		
		DefEdcArray def = dataEdcArray.edcArrayDef;
		// Only the unlocked slots are searched, taking the first match; the index found is
		// returned to the caller.
		int slotIndex = -1;
		for (int slot=0; slot<mActiveGameSave.edcArraySlotsUnlocked; ++slot)
		{
			if (mActiveGameSave.equippedEdcArrays[slot] == edcArrayDefId)
			{
				slotIndex = slot;
				break;
			}
		}
		
		//Tag the array as unequipped
		dataEdcArray.isEquipped = false;
		
		//Put -1 in the player's array set
		mActiveGameSave.equippedEdcArrays[slotIndex] = -1;
		
		Session.Log(string.Format("Array unequipped: {0} ({1}) from slot {2}", edcArrayDefId, def.name, slotIndex));
		
		return slotIndex;
	}
	
	public void UnequipEdcArrayFromSlot(int edcArrayDefId, int slotIndex)
	{
		//Get the array
		DataEdcArray dataEdcArray = mActiveGameSave.EdcArrayData[edcArrayDefId];
		
		DefEdcArray def = dataEdcArray.edcArrayDef;
		
		// Empties the slot whatever id it holds, which may differ from edcArrayDefId; both arrays
		// end up marked unequipped and the slot becomes -1.
		int ejectedArrayDefId = mActiveGameSave.equippedEdcArrays[slotIndex];
		
		if (ejectedArrayDefId != -1)
		{
			DataEdcArray ejectedDataEdcArray = mActiveGameSave.EdcArrayData[ejectedArrayDefId];
			ejectedDataEdcArray.isEquipped = false;
		}

		//Tag the array as unequipped
		dataEdcArray.isEquipped = false;
		
		//Put -1 in the player's array set
		mActiveGameSave.equippedEdcArrays[slotIndex] = -1;

	}
	
	public bool EdcArrayEquippedInSlot(int slotIndex)
	{
		// -1 is the empty-slot marker; any index in the list can be tested, locked or not.
		if (mActiveGameSave.equippedEdcArrays[slotIndex] == -1)
		{
			return false;
		}
		
		return true;
	}
	
	public int numEdcArraysEquipped
	{
		get
		{
			// Counts non-empty entries among the first edcArraySlotsUnlocked slots. For example,
			// [5, -1, 7, -1] with 3 unlocked gives 2.
			int numEquipped = 0;
			
			//Only iterate over the slots which are unlocked
			for (int i = 0; i < mActiveGameSave.edcArraySlotsUnlocked; ++i)
			{
				if (mActiveGameSave.equippedEdcArrays[i] != -1)
				{
					numEquipped++;
				}
			}
			
			return numEquipped;
		}
	}
	
	public int numFreeEdcArraySlots
	{
		get
		{
			// Counts -1 entries over the same range; the example above gives 1.
			int numFree = 0;
			
			//Only iterate over the slots which are unlocked
			for (int i = 0; i < mActiveGameSave.edcArraySlotsUnlocked; ++i)
			{
				if (mActiveGameSave.equippedEdcArrays[i] == -1)
				{
					numFree++;
				}
			}
			
			return numFree;
		}
	}
	
	public int firstEmptyEdcArraySlotIndex
	{
		get
		{
			// Returns -1 early when no unlocked slot is empty, and otherwise the lowest empty
			// index.
			if (numFreeEdcArraySlots == 0)
			{
				return -1;
			}
			
			//Only iterate over the slots which are unlocked
			for (int i = 0; i < mActiveGameSave.edcArraySlotsUnlocked; ++i)
			{
				if (mActiveGameSave.equippedEdcArrays[i] == -1)
				{
					return i;
				}
			}
			
			return -1;
		}
	}
	
	public void EnsureNoEmptySlotsBetweenEquippedArrays()
	{
		//If a slot is empty, make sure the following array slot data moves up,
		//so there are no gaps between equipped array slots
		for (int slot=mActiveGameSave.edcArraySlotsUnlocked-2; slot>=0; --slot)
		{
			// Working down from the second-to-last unlocked slot, each empty slot pulls every
			// later entry up one place. With 4 unlocked, [3, -1, -1, 8] becomes [3, -1, 8, -1] at
			// slot 2, then [3, 8, -1, -1] at slot 1.
			if (mActiveGameSave.equippedEdcArrays[slot] == -1)
			{
				for (int move=(slot+1); move<mActiveGameSave.edcArraySlotsUnlocked; ++move)
				{
					mActiveGameSave.equippedEdcArrays[move-1] = mActiveGameSave.equippedEdcArrays[move];
					mActiveGameSave.equippedEdcArrays[move] = -1;
				}
			}
		}
	}
	
	public bool anySaveFileHasBeenUsed
	{
		get
		{
			// Checks every slot, not only the active one.
			for (int i = 0; i < NUM_SAVE_SLOTS; ++i)
			{
				if (SaveFileHasBeenUsed(i))
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public bool SaveFileHasBeenUsed(int slotIndex) 
    {
        // Indexes the flag dictionary directly, so the key must already exist in that slot; unlike
        // FlagIsSet, this does not add it.
        return mGameSaveManager.gameSaves[slotIndex].flags[FlagType.SAVE_FILE_HAS_BEEN_USED];
    }
	
	public SaveSlotInfo GetSaveSlotInfo(int slotIndex)
	{
		GameSave gameSave = mGameSaveManager.gameSaves[slotIndex];
		// Reads play time, nanos, location name and highest match string from any slot, whether
		// active or not.
		SaveSlotInfo saveSlotInfo = new SaveSlotInfo(gameSave.statsData.ReadValue(GameStatType.APP_TIME),
		                                             gameSave.nanos,
		                                             gameSave.locationData.name,
		                                             gameSave.highestUnlockedMatchString);
		
		return saveSlotInfo;
	}
	
	//
	//Accounts Properties
	//
	
	public int activeGameSaveSlotIndex
	{
		get
		{
			// Returns the same value as activeSaveGameIndex.
			return mActiveGameSave.saveSlotIndex;
		}
	}
	
	public bool musicEnabled
	{
		get
		{
			return mGameSaveManager.accountData.musicEnabled;
		}
		set
		{
			// Toggling music applies the volume and saves at once; the volume setters below only
			// apply, so their change is written at the next SaveData, such as on pause or quit.
			mGameSaveManager.accountData.musicEnabled = value;
			UpdateMusicVolume();
			SaveData();
		}
	}
	
	public bool soundEnabled
	{
		get
		{
			return mGameSaveManager.accountData.soundEnabled;
		}
		set
		{
			mGameSaveManager.accountData.soundEnabled = value;
			UpdateSoundVolume();
			SaveData();
		}
	}
	
	public float musicVolume
	{
		get
		{
			return mGameSaveManager.accountData.musicVolume;
		}
		set
		{
			// Not saved here; the value persists with the next SaveData call.
			mGameSaveManager.accountData.musicVolume = value;
			UpdateMusicVolume();
		}
	}
	
	public float soundVolume
	{
		get
		{
			return mGameSaveManager.accountData.soundVolume;
		}
		set
		{
			mGameSaveManager.accountData.soundVolume = value;
			UpdateSoundVolume();
		}
	}
	
	public bool difficultySelectMode
	{
		get
		{
			return mGameSaveManager.accountData.difficultySelectMode;
		}
		set
		{
			// Saved immediately, like the audio toggles.
			mGameSaveManager.accountData.difficultySelectMode = value;
			SaveData();
		}
	}
	
	private void UpdateMusicVolume()
	{
		// When music is disabled, the playlist master volume is forced to 0 while the stored
		// volume is kept, so enabling it again restores the earlier level.
		if ( mGameSaveManager.accountData.musicEnabled == true )
		{
			DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = mGameSaveManager.accountData.musicVolume;
		}
		else
		{
			DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = 0f;
		}
	}
	
	private void UpdateSoundVolume()
	{
		if ( mGameSaveManager.accountData.soundEnabled == true )
		{
			// A single stored sound volume drives all five named buses; disabling sound sets each
			// of them to 0.
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("Edc", mGameSaveManager.accountData.soundVolume);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("Navita", mGameSaveManager.accountData.soundVolume);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("NGUI", mGameSaveManager.accountData.soundVolume);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("UI", mGameSaveManager.accountData.soundVolume);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("Narrative", mGameSaveManager.accountData.soundVolume);
		}
		else
		{
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("Edc", 0f);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("Navita", 0f);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("NGUI", 0f);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("UI", 0f);
			DarkTonic.MasterAudio.MasterAudio.SetBusVolumeByName("Narrative", 0f);
		}
	}
}



/// <summary>
/// Helpers.
/// </summary>
[Serializable]
public class DataAccount
{	
	/// <summary>
	/// LoadData compares this with the build's GAME_SAVE_VERSION; if it is larger, all saving
	/// stops.
	/// </summary>
	public int saveFileVersion;

	//
	//Serialized Data
	//
	
	//Account Settings
	public int currentLanguage;
	public bool musicEnabled;
	public bool soundEnabled;
	public float musicVolume;
	public float soundVolume;
	public bool difficultySelectMode;
	
	public DataAccount()
	{
	}
	
	public void Init(int saveFileVersion)
	{
		// Defaults for a new account: English, music and sound both on, music at half volume and
		// sound at full volume.
		currentLanguage = (int)Language.English;
		this.saveFileVersion = saveFileVersion;
		musicEnabled = true;
		soundEnabled = true;
		musicVolume = 0.5f;
		soundVolume = 1f;
		difficultySelectMode = false;
	}

}



/// <summary>
/// Helpers
/// </summary>
[Serializable]
public class DataAchievement
{
	//
	//Serialized Data
	//
	
	public int achievementDefId;
	public bool isFinished;
	
	public int numGamesActive;
	public int secondsActive;
	
	public int lastValueWhenSyncedToGameCenter;
	public bool syncedInGameCenter;

	public bool addedInUpdate;
	
	public DataAchievement()
	{
	}
	
	public void Init(int achievementDefId, bool isFinished, bool addedInUpdate = false)
	{
		this.achievementDefId = achievementDefId;
		this.isFinished = isFinished;
		
		numGamesActive = 0;
		secondsActive = 0;
		
		lastValueWhenSyncedToGameCenter = 0;
		// New entries start marked as synced, with a last synced value of 0.
		syncedInGameCenter = true;

		this.addedInUpdate = addedInUpdate;
	}
	
	public void SyncWithGameCenter()
	{
		DefAchievement def = achievementDef;
		
		// Uses the int ReadStat overload with the def's stat id.
		int curValue = PlayerDataManager.Instance.ReadStat(def.gameStatTypeDefId);
		
		// The percentage is rounded. For example, 7 of 8 gives 87.5, which rounds to 88 and is
		// reported as progress; 8 of 8 or more reports completion.
		int percentComplete = Mathf.RoundToInt((float)curValue / (float)def.requiredValue * 100f);
		
		if (percentComplete >= 100)
		{
			GameCenterManagerBase.manager.ReportAchievementComplete(def);
		}
		else
		{
			GameCenterManagerBase.manager.ReportAchievementProgress(achievementDef, percentComplete);
		}
	}
	
	public int progressValue
	{
		get
		{
			DefAchievement def = achievementDef;
			
			int curValue = PlayerDataManager.Instance.ReadStat((GameStatType)def.gameStatTypeDefId);
			
			// Capped at requiredValue, so a stat of 12 against 10 required returns 10.
			if (curValue > def.requiredValue)
			{
				//Don't allow progression above 100 percent
				curValue = def.requiredValue;
			}
			
			return curValue;
		}
	}
	
	//
	//Convenience Accessors
	//
	public DefAchievement achievementDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetAchievementDef(achievementDefId);
		}
	}
}



/// <summary>
/// Helpers.
/// </summary>
[Serializable]
public class DataEdcArray
{	
	//
	//Serialized Data
	//
	
	public int edcArrayDefId;
	public bool isEquipped;
	
	/// <summary>
	/// Stored unlock bit; it is read through isUnlocked, which can report true even when this bit
	/// is false.
	/// </summary>
	private bool mIsUnlocked;
	
	//Each edc array definition can have a variery of upgrades, the behavior of which is defined in the
	//scriptable object, The data defines whether it's been unlocked
	//this is a dictionary because the defId's from upgrades are not going to start at 0
	public Dictionary<int, DataEdcArrayUpgrade> edcArrayUpgradeData;
	
	public DataEdcArray()
	{
	}
	
	public bool isUnlocked
	{
		// A purchasable array that the IAP manager reports as owned reads as unlocked whatever the
		// stored bit says. The setter changes only the stored bit.
		get
		{
			//If the array is purchasable and the user owns it, always mark it as unlocked
			//so the UI always shows it even if iOS crashes etc.
			if (edcArrayDef.startsUnlocked == false &&
				Singleton<IapManager>.Instance.ItemOwned(edcArrayDef.unibillId))
				{
					return true;
				}
			
			return mIsUnlocked;
		}
		set
		{
			mIsUnlocked = value;
		}
	}
	
	public void Init(int edcArrayDefId, bool isEquipped, bool isUnlocked)
	{
		this.edcArrayDefId = edcArrayDefId;
		this.isEquipped = isEquipped;
		// Writes the stored bit directly, then builds the upgrade entries for this array.
		this.mIsUnlocked = isUnlocked;
	
		InitEdcArrayUpgradeData();
	}
	
	private void InitEdcArrayUpgradeData()
	{
		// Builds one entry for each upgrade def whose edcArrayDefId matches this array, keyed by
		// the upgrade's own defId; a repeated defId would make Add throw.
		edcArrayUpgradeData = new Dictionary<int, DataEdcArrayUpgrade>();
		
		foreach (var def in Singleton<DefDataManager>.Instance.GetEdcArrayUpgradeDefs())
		{
			if (def.edcArrayDefId == edcArrayDefId)
			{
				DataEdcArrayUpgrade data = new DataEdcArrayUpgrade();
				data.Init(def.defId);
				edcArrayUpgradeData.Add(def.defId, data);
			}
		}
		
	}
	
	//
	//Non serialized functions
	//
	
	public DefEdcArray edcArrayDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetEdcArrayDef(edcArrayDefId);
		}
	}
}
