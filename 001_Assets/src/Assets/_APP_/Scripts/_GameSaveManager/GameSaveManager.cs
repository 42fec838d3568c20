//
// GameSaveManager.cs
//
// This file holds the class that saves and loads the GameSaves.
//

using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


// This class reads and writes the account data and the game saves, keeping a backup
//  copy of the save file. Note that we need to be extremely careful with serialization and
//  deserialization. It's imperative that we both don't lose the game saves, and that we don't
//  crash.
public class GameSaveManager
{
	private string mNormalFileNameAndPath;
	private string mBackupFileNameAndPath;

	public DataAccount accountData;

	public List<GameSave> gameSaves;
	
	//----------------------------------------------------------------------
	// Serialization, Constructors
	//----------------------------------------------------------------------
	
	public GameSaveManager(string fileNameAndPath)
	{
		// Read the save file, falling back to the backup copy.
		mNormalFileNameAndPath = fileNameAndPath;
		// Backup path inserts "_bak" before the extension, e.g. "save.cas" becomes "save_bak.cas".
		mBackupFileNameAndPath = fileNameAndPath.Replace(".cas", "_bak.cas");
		if (ReadFile(mNormalFileNameAndPath)) {
			return;
		}
		// When only the backup reads, it is rewritten to the normal path, so the next launch loads
		// that file directly. If neither reads, accountData and gameSaves stay null and dataExists
		// is false.
		if (ReadFile(mBackupFileNameAndPath)) {
			InternalSave(mNormalFileNameAndPath, true);
		}
	}

	/// <summary>
	/// Once set, every later save only shows the error popup again; nothing here clears it.
	/// </summary>
	public static bool SAVES_DISABLED_DUE_TO_NO_DISK_SPACE = false;
	/// <summary>
	/// The file holds two objects in sequence, the DataAccount then the GameSave list, in the same
	/// order InternalWriteFile writes them. Returns false if the file is missing or either read
	/// throws.
	/// </summary>
	bool ReadFile(string fileName)
	{
		if(File.Exists(fileName))
		{
			FileStream file = File.Open(fileName, FileMode.Open);
			BinaryFormatter bf = new BinaryFormatter();
			try
			{
				accountData = (DataAccount)bf.Deserialize(file);
			}
			catch (Exception)
			{
				file.Close();
				return false;
			}

			file.Seek(file.Position, SeekOrigin.Begin); 
			try
			{
				gameSaves = (List<GameSave>)bf.Deserialize(file);
			}
			catch(Exception)
			{
				// Make sure this gets set to null, since we use it to determine if data got loaded
				accountData = null; 
				file.Close();
				return false;
			}
			file.Close();
			return true;
		}
		return false;
	}

	// No save files exist, so we need to create some, we have a struct to define what it is
	//  in GameSave.cs
	public void CreateNewSaveData(int gameSaveVersion, int numSaveSlots)
	{
		accountData = new DataAccount();
		accountData.Init(gameSaveVersion);

		gameSaves = new List<GameSave>();
		// One GUID is shared by all slots; the index suffix keeps slot ids distinct, e.g.
		// "<guid>_0", "<guid>_1".
		string uniqueClientIdentifier = Guid.NewGuid().ToString();
		for (int saveIndex = 0; saveIndex < numSaveSlots; ++saveIndex)
		{
			GameSave gameSave = new GameSave();
			gameSave.InitWithDefaults(string.Format("{0}_{1}", uniqueClientIdentifier, saveIndex), saveIndex);
			gameSaves.Add(gameSave);
		}
	}	
	
	public bool dataExists
	{
		get { return accountData != null && gameSaves != null; }
	}
	
	public void Save()
	{
		// No save is written once ErrorHandler reports an error.
		if (Singleton<ErrorHandler>.Instance.errorOccurred)
			return;
		InternalSave(mNormalFileNameAndPath);
	}
	
	void InternalSave(string fileName, bool isBackupFile = false)
	{
		if (SAVES_DISABLED_DUE_TO_NO_DISK_SPACE) 
		{
			ShowOutOfSpaceErrorPopup ();
			return;
		}
		// The backup is written before the normal file, so a normal write that fails partway still
		// leaves a complete copy for the constructor to fall back on.
		if(!isBackupFile && !InternalWriteFile(mBackupFileNameAndPath)) {
			return;
		}
		if(!InternalWriteFile(mNormalFileNameAndPath)) {
			return;
		}
	}

	bool InternalWriteFile(string fileName)
	{
		BinaryFormatter bf = new BinaryFormatter();

		FileStream file;
		try
		{
			// File.Create truncates an existing file, which is why the other copy must already be
			// complete when this runs.
			file = File.Create(fileName);
		}
		catch (Exception)
		{
			ShowOutOfSpaceErrorPopup ();
			return false;
		}
		try
		{
			bf.Serialize(file, accountData);
		}
		catch (Exception)
		{
			//There was an error writing the file... This usually happens because the
			//player is out of disk space. 
			ShowOutOfSpaceErrorPopup ();
			file.Close();
			return false;
		}
		try
		{
			bf.Serialize(file, gameSaves);
		}
		catch (Exception)
		{
			//There was an error writing the file... This usually happens because the
			//player is out of disk space. 
			ShowOutOfSpaceErrorPopup ();
			file.Close();
			return false;
		}
		file.Close();
		return true;
	}
	void ShowOutOfSpaceErrorPopup()
	{
		SAVES_DISABLED_DUE_TO_NO_DISK_SPACE = true; 
		ErrorHandler.ShowErrorMessageBox (Localization.Get ("ErrorMessageNoDiskSpace"));
	}
}
