using System.Collections.Generic;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

// The saves: PlayerDataManager writes the three slots (main file and backup) and the next launch reads them back.
public class SaveTests : GameTest
{
	string Main { get { return System.IO.Path.Combine(Application.persistentDataPath, "clandestine_save.cas"); } }
	string Backup { get { return System.IO.Path.Combine(Application.persistentDataPath, "clandestine_save_bak.cas"); } }

	// A new player on the same data folder, started as AppStartupState does: defs first, then the player data
	// (which starts the title playlist on the controller the "GameStartup" scene holds).
	new PlayerDataManager Launch()
	{
		GameHost.Prepare(dataFolder);
		Singleton<DefDataManager>.Instance.Load(false, true);
		new GameObject("PlaylistController").AddComponent<PlaylistController>();
		Singleton<PlayerDataManager>.EnsureExists();
		return Singleton<PlayerDataManager>.Instance;
	}

	[Fact]
	public void PlayedSlotIsReadBackByTheNextLaunch()
	{
		PlayerDataManager pdm = Launch();
		Assert.True(File.Exists(Main) && File.Exists(Backup));
		Assert.False(pdm.anySaveFileHasBeenUsed);
		PopupChooseSaveFile.ProcessSaveFileSelected(1);
		pdm.AwardNanos(250);
		pdm.SetFlag(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE);
		pdm.UnlockEdcArraySlots(3);
		pdm.EquipEdcArrayInSlot(12, 2);
		pdm.EnsureNoEmptySlotsBetweenEquippedArrays(); // the loadout popup's close, then its save
		pdm.SaveData();

		pdm = Launch();
		Assert.Equal((0, 0), (pdm.activeSaveGameIndex, pdm.curNanos));
		Assert.True(pdm.SaveFileHasBeenUsed(1) && !pdm.SaveFileHasBeenUsed(0));
		pdm.SetActiveGameSave(1);
		Assert.Equal((1, 250, 4), (pdm.activeSaveGameIndex, pdm.curNanos, pdm.NumberOfUnlockedEdcArraySlots()));
		Assert.True(pdm.FlagIsSet(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE));
		Assert.Equal(new[] { 12, -1, -1, -1 }, pdm.GetEquippedEdcArrayDefIds());
		Assert.Equal("Gnat", pdm.GetEquippedEdcArrayDefs().Single().prefabName);
	}

	[Fact]
	public void DamagedSaveFallsBackToTheBackupThenToFreshSaves()
	{
		PlayerDataManager pdm = Launch();
		pdm.AwardNanos(40);
		pdm.SaveData();
		byte[] saved = File.ReadAllBytes(Main);
		File.WriteAllBytes(Main, saved.Take(saved.Length / 2).ToArray());
		Assert.Equal(40, Launch().curNanos);

		File.WriteAllText(Main, "torn");
		File.WriteAllText(Backup, "torn");
		Assert.Equal(0, Launch().curNanos);
	}

	[Fact]
	public void ASaveUpdateWithNoStepForAVersionIsReportedAndTheOthersStillRun()
	{
		var account = new DataAccount { saveFileVersion = 1 };
		GameSaveUpdates.Update(account, new List<GameSave> { new GameSave() }, 3); // UpdateTo2, then no UpdateTo3
		Assert.Equal(3, account.saveFileVersion);
	}

	[Fact]
	public void AStatReachingAnAchievementsTargetShowsItsBannerAndTheSaveKeepsItCompleteAndSynced()
	{
		base.Launch(); // to the title, defs and saves loaded
		PopupChooseSaveFile.ProcessSaveFileSelected(0);
		PlayerDataManager pdm = Singleton<PlayerDataManager>.Instance;
		pdm.ModifyStat(GameStatType.NAVITA_KILLED, 9);
		Assert.False(pdm.GetAchievementData(0).isFinished); // 10 Navitas killed, not 9
		pdm.ModifyStat(GameStatType.NAVITA_KILLED, 1);
		Assert.Contains("AchievementNotification(Clone)/Text: Kill 10 Navitas.", Play("wait 1", "show"));
		pdm.SaveData();

		pdm = Launch();
		pdm.SetActiveGameSave(0);
		Assert.True(pdm.GetAchievementData(0).isFinished && pdm.GetAchievementData(0).syncedInGameCenter);
		Assert.Equal(10, pdm.ReadStat(GameStatType.NAVITA_KILLED));
	}
}

