/*
 * Moves saved games forward one version at a time. For each save, it walks from the account's
 * stored version up to the target, and for each step it finds a public static method named
 * UpdateTo plus the next version number by reflection and invokes it with the save. For example,
 * going from version 1 to 3 calls UpdateTo2 and then UpdateTo3 on each save.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class GameSaveUpdates
{
	public static void Update(DataAccount accountData, List<GameSave> gameSaves, int updateToVersionNumber)
	{
		if (accountData.saveFileVersion < updateToVersionNumber)
		{
			Type updatesType = typeof(GameSaveUpdates);
			foreach (GameSave gameSave in gameSaves)
			{
				for (int i = accountData.saveFileVersion; i < updateToVersionNumber; i++)
				{
					string name = string.Format("UpdateTo{0}", i + 1);
					MethodInfo method = updatesType.GetMethod(name);
					if (method == null)
					{
						Debug.LogError("GameSaveUpdates - attempting to update from version [{0}] to version [{1}] but no function exists to handle that update", accountData.saveFileVersion, updateToVersionNumber);
						// A missing step is logged and skipped, so the later steps still run for
						// this save.
						continue;
					}
					method.Invoke(null, new object[]
					{
						gameSave
					});
				}
			}
			// The version is written only after every save has been processed, because each save's
			// loop starts from this stored version.
			accountData.saveFileVersion = updateToVersionNumber;
		}
	}

	public static void UpdateTo2(GameSave gameSave)
	{
	}
}
