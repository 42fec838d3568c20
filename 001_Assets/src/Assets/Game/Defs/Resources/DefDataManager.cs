/*
 * Builds, stores and serves the game's definition data. ParseXmlDefData reads a spreadsheet
 * exported as XML and turns each worksheet into Def objects through reflection, using ParseValue,
 * SetProperty, AddDef and two parsers for the special sheets. When the file's hash differs from
 * the one stored beside it, it writes that hash and a BinaryFormatter file into a Resources
 * folder. Load later deserializes that file into mDefData and then caches the localized tips.
 * Every accessor reads mDefData, so Load or ParseXmlDefData must have set it first.
 * AuditMusicTrackNames checks each match's music names against an audio playlist.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using System.Xml.Linq;

using DarkTonic.MasterAudio;

[System.Serializable]
public class DefDataManager : PersistentSingleton<DefDataManager>
{
	/// <summary>
	/// SaveToFile writes here relative to the working directory. Load finds the same file through
	/// Resources.Load only because it sits in a Resources folder, where a .bytes file is imported
	/// as a TextAsset.
	/// </summary>
	private const string BINARY_FILE_PATH = "Assets/Game/Defs/Resources/";  
	private const string BINARY_FILE_NAME = "def_data";
	private const string BINARY_FILE_EXTENSION = "bytes";
	/// <summary>
	/// Every element and attribute name in the XML is looked up under this namespace. Without it,
	/// Element and Attribute would find nothing and return null.
	/// </summary>
	private const string DOC_NAMESPACE = "urn:schemas-microsoft-com:office:spreadsheet";

	/// <summary>
	/// Starts false. It gates the extra per-worksheet, per-type and header-field logs, and it alone
	/// gates the per-cell Navita ability log, whatever enableLogging is.
	/// </summary>
	private bool mVerboseLogging = false;
	/// <summary>
	/// Once this is true, Load returns at once unless forceLoad is passed.
	/// </summary>
	private bool mDataLoadedOnce = false;

	/// <summary>
	/// The single source for every accessor. LoadFromFile and ParseXmlDefData each replace it
	/// wholesale, so lists taken from an earlier instance keep showing the earlier data.
	/// </summary>
	private DefData mDefData;
	private List<string> mTips;
	
	//==============================================================================
	// Unity methods
	//==============================================================================
	public override void Awake()
	{
		base.Awake();
	}

	//==============================================================================
	// Load methods
	//==============================================================================
	public void Load( bool forceLoad = false, bool enableLogging = true )
	{
		if( mDataLoadedOnce && !forceLoad )
			return;

		// If the load fails, mDefData keeps whatever it held before and FinalInit still runs, so
		// tips are cached either way.
		if( !LoadFromFile() )
		{
			Debug.LogError( "DefData file {0} not found", fileNameAndPath );
		}

		FinalInit();
	}

	private bool LoadFromFile()
	{
		// Resources.Load takes the name without its extension. A missing asset, or one that is not
		// a TextAsset, ends up as null through the as cast.
		TextAsset b_file = Resources.Load( BINARY_FILE_NAME ) as TextAsset;
		if( b_file == null )
		{
			Debug.LogError( "DefDataManager could not load def data from file {0}", BINARY_FILE_NAME );
			return false;
		}

		Stream file = new MemoryStream( b_file.bytes );
		BinaryFormatter binf = new BinaryFormatter();
		// Replaces any earlier data with a whole DefData, dictionaries included. The bytes must
		// come from SaveToFile writing this same DefData type.
		mDefData = (DefData) binf.Deserialize( file );
		file.Close();

		return true;
	}

	private void SaveToFile()
	{
		BinaryFormatter binf = new BinaryFormatter();
		// File.Create overwrites any existing file at this path.
		Stream file = File.Create( fileNameAndPath );
		binf.Serialize( file, mDefData );
		file.Close();
	}

	private string fileNameAndPath
	{
		// For example, 'Assets/Game/Defs/Resources/' + 'def_data' + '.' + 'bytes' gives
		// Assets/Game/Defs/Resources/def_data.bytes.
		get { return string.Format( "{0}{1}.{2}", BINARY_FILE_PATH, BINARY_FILE_NAME, BINARY_FILE_EXTENSION ); }
	}

	private void FinalInit()
	{
		// This is the only step after loading, and it runs on every Load that gets past the early
		// return.
		CacheTipsList();
	}

	//==============================================================================
	// Audit methods
	//==============================================================================
	private void RunAudits()
	{
		AuditMusicTrackNames();
	}

	private void AuditMusicTrackNames()
	{
		// All five checks below compare against the songName values of this one playlist.
		MasterAudio.Playlist playlist = MasterAudio.GrabPlaylist( "Match", true );

		foreach( DefMatch matchDef in GetMatchDefs() )
		{
			bool found = false;

			foreach( MusicSetting musicSetting in playlist.MusicSettings )
			{
				// 'none' is accepted only inside the loop, so a playlist with no settings reports
				// every field, 'none' included.
				if( musicSetting.songName == matchDef.musicNormal || matchDef.musicNormal.Equals( "none" ) )
				{
					found = true;
					break;
				}
			}

			if( !found )
				Debug.LogError( "DefMatch.musicNormal ({0}) in DefMatch {1} not found in Match playlist, please add it", matchDef.musicNormal, matchDef.defId );

			// The flag is reset before each field check, so a match on one field cannot hide a
			// miss on the next.
			found = false;

			foreach( MusicSetting musicSetting in playlist.MusicSettings )
			{
				if( musicSetting.songName == matchDef.musicPortalDiscover || matchDef.musicPortalDiscover.Equals( "none" ) )
				{
					found = true;
					break;
				}
			}

			if( !found )
				Debug.LogError( "DefMatch.musicPortalDiscover ({0}) in DefMatch {1} not found in Match playlist, please add it", matchDef.musicPortalDiscover, matchDef.defId );

			found = false;

			foreach( MusicSetting musicSetting in playlist.MusicSettings )
			{
				if( musicSetting.songName == matchDef.musicPortalLowHp || matchDef.musicPortalLowHp.Equals( "none" ) )
				{
					found = true;
					break;
				}
			}

			if( !found )
				Debug.LogError( "DefMatch.musicPortalLowHp ({0}) in DefMatch {1} not found in Match playlist, please add it", matchDef.musicPortalLowHp, matchDef.defId );

			found = false;

			foreach( MusicSetting musicSetting in playlist.MusicSettings )
			{
				if( musicSetting.songName == matchDef.musicWin || matchDef.musicWin.Equals( "none" ) )
				{
					found = true;
					break;
				}
			}

			if( !found )
				Debug.LogError( "DefMatch.musicWin ({0}) in DefMatch {1} not found in Match playlist, please add it", matchDef.musicWin, matchDef.defId );

			found = false;

			foreach( MusicSetting musicSetting in playlist.MusicSettings )
			{
				if( musicSetting.songName == matchDef.musicLose || matchDef.musicLose.Equals( "none" ) )
				{
					found = true;
					break;
				}
			}

			if( !found )
				Debug.LogError( "DefMatch.musicLose ({0}) in DefMatch {1} not found in Match playlist, please add it", matchDef.musicLose, matchDef.defId );
		}
	}

	private void CacheTipsList()
	{
		// A fresh list on each call, so repeated loads do not duplicate tips.
		mTips = new List<string>();

		bool exists = true;
		int i = 0;

		do
		{
			// Probes indices 0, 1, 2 and so on in order, and stops at the first one Exists
			// rejects. For example, entries for 0, 1 and 3 give two tips, and index 3 is never
			// reached.
			if( Localization.Exists( "Tip_{0}", i ) )
			{
				string text = Localization.Get( "Tip_{0}", i );
				mTips.Add( text );

				++i;
			}
			else
			{
				exists = false;
			}
		}
		while( exists );
	}

	//==============================================================================
	// Public Accessors
	//==============================================================================
	public DefMatchConstants matchConstants
	{
		// Both properties dereference mDefData, so they throw NullReferenceException until Load or
		// ParseXmlDefData has set it.
		get { return mDefData.matchConstants; }
	}

	public DefNavitaAbilities navitaAbilities
	{
		get { return mDefData.navitaAbilities; }
	}

	public DefNavita GetNavitaDef( int defId )
	{
		// Each Get...Def lookup checks the key first. An unknown id therefore logs an error and
		// returns null instead of throwing KeyNotFoundException, and callers must handle that
		// null.
		if( !mDefData.navitaDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetNavitaDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.navitaDefDictionary[ defId ] );
	}

	public DefNavitaRank GetNavitaRankDef( int defId )
	{
		if( !mDefData.navitaRankDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetNavitaRankDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.navitaRankDefDictionary[ defId ] );
	}

	public DefEdcArray GetEdcArrayDef( int defId )
	{
		if( !mDefData.edcArrayDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetEdcArrayDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.edcArrayDefDictionary[ defId ] );
	}

	public DefEdcArrayUpgrade GetEdcArrayUpgradeDef( int defId )
	{
		if( !mDefData.edcArrayUpgradeDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetEdcArrayUpgradeDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.edcArrayUpgradeDefDictionary[ defId ] );
	}

	public DefEdcArrayUpgradeType GetEdcArrayUpgradeTypeDef( int defId )
	{
		if( !mDefData.edcArrayUpgradeTypeDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetEdcArrayUpgradeTypeDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.edcArrayUpgradeTypeDefDictionary[ defId ] );
	}

	public DefAttackPriority GetAttackPriorityDef( int defId )
	{
		if( !mDefData.attackPriorityDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetAttackPriorityDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.attackPriorityDefDictionary[ defId ] );
	}

	public DefTargetMode GetTargetModeDef( int defId )
	{
		if( !mDefData.targetModeDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetTargetModeDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.targetModeDefDictionary[ defId ] );
	}

	public DefBuffType GetBuffTypeDef( int defId )
	{
		if( !mDefData.buffTypeDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetBuffTypeDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.buffTypeDefDictionary[ defId ] );
	}

	public DefMission GetMissionDef( int defId )
	{
		if( !mDefData.missionDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetMissionDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.missionDefDictionary[ defId ] );
	}

	public DefMissionType GetMissionTypeDef( int defId )
	{
		if( !mDefData.missionTypeDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetMissionTypeDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.missionTypeDefDictionary[ defId ] );
	}

	public DefMatch GetMatchDef( int defId )
	{
		if( !mDefData.matchDefDictionary.ContainsKey( defId ) )
		{
			Debug.LogError( "DefDataManager.GetMatchDef - no def found with DefId {0}", defId );
			return( null );
		}

		return( mDefData.matchDefDictionary[ defId ] );
	}

	public DefGameStatType GetGameStatTypeDef( int defId )
	{
		// since there can be zero ids for stat type defs, keep them in a list indexed by their defId
		if( defId >= mDefData.gameStatTypeList.Count )
		{
			Debug.LogError( "DefDataManager.GetGameStatTypeDef - no def found with DefId {0}", defId );
			return( null );
		}

		// Position in the list, not a stored key, selects the def. With three entries, defId 2
		// returns the third row and defId 3 fails the check above.
		return( mDefData.gameStatTypeList[ defId ] );
	}

	public DefAchievement GetAchievementDef( int defId )
	{
		// since there can be zero ids for achievement defs, keep them in a list indexed by their defId
		if( defId >= mDefData.achievementList.Count )
		{
			Debug.LogError( "DefDataManager.GetAchievementDef - no def found with DefId {0}", defId );
			return( null );
		}

		// The same rule as for stat types applies: achievement rows must be stored in defId order
		// starting at 0 for the index to match.
		return( mDefData.achievementList[ defId ] );
	}

	public bool MatchDefExists( int defId )
	{
		// Lets callers test an id without the error log that GetMatchDef writes on a miss.
		return( mDefData.matchDefDictionary.ContainsKey( defId ) );
	}

	public List<DefNavita> GetNavitaDefs()
	{
		// These getters return the lists held by mDefData itself, so any change a caller makes
		// alters the loaded data.
		return( mDefData.navitaList );
	}

	public List<DefNavitaRank> GetNavitaRankDefs()
	{
		return( mDefData.navitaRankList );
	}

	public List<DefEdcArray> GetEdcArrayDefs()
	{
		return( mDefData.edcArrayList );
	}

	public List<DefEdcArrayUpgrade> GetEdcArrayUpgradeDefs()
	{
		return( mDefData.edcArrayUpgradeList );
	}

	public List<DefEdcArrayUpgradeType> GetEdcArrayUpgradeTypeDefs()
	{
		return( mDefData.edcArrayUpgradeTypeList );
	}

	public List<DefAttackPriority> GetAttackPriorityDefs()
	{
		return( mDefData.attackPriorityList );
	}

	public List<DefTargetMode> GetTargetModeDefs()
	{
		return( mDefData.targetModeList );
	}

	public List<DefBuffType> GetBuffTypeDefs()
	{
		return( mDefData.buffTypeList );
	}

	public List<DefMission> GetMissionDefs()
	{
		return( mDefData.missionList );
	}

	public List<DefMissionType> GetMissionTypeDefs()
	{
		return( mDefData.missionTypeList );
	}

	public List<DefMatch> GetMatchDefs()
	{
		return( mDefData.matchList );
	}

	public List<DefGameStatType> GetGameStatTypeDefs()
	{
		return( mDefData.gameStatTypeList );
	}

	public List<DefAchievement> GetAchievementDefs()
	{
		return( mDefData.achievementList );
	}

	public List<string> GetTips()
	{
		// Null until FinalInit has run.
		return( mTips );
	}

	//==============================================================================
	// XML parser methods
	//==============================================================================
	public void ParseXmlDefData( bool enableLogging = true )
	{
		//------------------------------------------------------------------------------------------
		// XML file parsing rules
		//
		// - First Row is property names
		// - Property names in PropertyRows are the same as the properties in the matching def
		// - All data winds up processed in the DefData instance of DefData
		//------------------------------------------------------------------------------------------

		string path = string.Format( "{0}{1}", Application.dataPath, "/Game/Defs/DefData/defdata.xml" );
		// Holds the hash of the XML that last produced the binary file. Only a differing hash
		// causes the binary file to be rewritten.
		string fileMD5path = string.Format( "{0}{1}", Application.dataPath, "/Game/Defs/DefData/defdata_md5.txt" );

		if( enableLogging )
			Debug.LogWarning( string.Format( "Opening file to read: {0}...", path ) );

		string fileContents = Helpers.GetFileContents( path );
		string fileMD5 = Helpers.CalculateMD5( fileContents );

		// Stays true when no stored hash was read or when it differs, so a first run always
		// writes.
		bool md5diff = true;

		string oldMd5 = Helpers.GetFileContents( fileMD5path );
		if( oldMd5 != null )
		{
			// The stored hash is written with WriteLine, so its trailing newline is trimmed before
			// comparing.
			if( fileMD5.Equals( oldMd5.Trim() ) )
			{
				md5diff = false;
			}
		}

		// The XML is always parsed and mDefData replaced, even when the hashes match. The hash
		// only decides whether anything is written to disk.
		XDocument xdoc = XDocument.Parse( fileContents );
		XNamespace docNamespace = DOC_NAMESPACE;
		mDefData = new DefData();

		foreach( var worksheet in xdoc.Element( docNamespace + "Workbook" ).Elements( docNamespace + "Worksheet" ) )
		{
			// get the name of the worksheet -- watch out for Sheet1, Sheet2 etc. (default, unnamed)
			string worksheetName = worksheet.Attribute( docNamespace + "Name" ).Value;
			// This is a case-insensitive contains, so any name with 'sheet' anywhere in it is
			// skipped, not only 'Sheet1' and the like.
			if( worksheetName.ToLower().Contains( "sheet" ) )
			{
				if( enableLogging )
					Debug.Log( "Parser skipping worksheet named '" + worksheetName + "'" );

				continue;
			}

			// A name with '#' anywhere in it is skipped.
			if( worksheetName.Contains( "#" ) ) // skip this worksheet !!!
			{
				if( enableLogging )
					Debug.Log( "Parser skipping worksheet with name '" + worksheetName + "' because it starts with #" );

				continue;
			}

			if( mVerboseLogging && enableLogging )
				Debug.LogWarning( "Parsing worksheet named '" + worksheetName + "'..." );

			// These two sheets hold one object each rather than rows of defs, so they have their
			// own parsers and bypass AddDef.
			if( worksheetName.Equals( "matchConstants" ) )
			{
				if( enableLogging )
					Debug.LogWarning( "Parsing match constants..." );

				ParseMatchConstants( worksheet.Element( docNamespace + "Table" ).Elements( docNamespace + "Row" ), docNamespace, enableLogging );
				continue;
			}

			if( worksheetName.Equals( "navitaAbilities" ) )
			{
				if( enableLogging )
					Debug.LogWarning( "Parsing Navita abilities..." );

				ParseNavitaAbilities( worksheet.Element( docNamespace + "Table" ).Elements( docNamespace + "Row" ), docNamespace, enableLogging );
				continue;
			}

			// Builds the class name by capitalizing the sheet name's first letter, so
			// 'edcArrayUpgrade' becomes 'DefEdcArrayUpgrade'. GetType with throwOnError true
			// throws when no such type exists, which ends the whole parse.
			string defName = string.Format( "Def{0}", char.ToUpper( worksheetName[ 0 ] ) + worksheetName.Substring( 1 ) );

			if( mVerboseLogging && enableLogging )
				Debug.Log( "Using def type named '" + defName + "'." );

			// Header cells fill this by column index, and data rows look up their property name
			// here. A data cell in a column without a header name throws KeyNotFoundException.
			Dictionary<int, string> fieldNames = new Dictionary<int, string>();
			int row = 0;
			foreach( var element in worksheet.Element( docNamespace + "Table" ).Elements( docNamespace + "Row" ) )
			{
				// A new instance is made for every row, the header included, and the header's
				// instance is never stored.
				IDefinition def = System.Activator.CreateInstance( System.Type.GetType( defName, true ) ) as IDefinition;

				int column = 0;
				foreach( var dataCell in element.Elements( docNamespace + "Cell" ) )
				{
					// For example, cells A and B followed by one with Index 5 land in columns 0, 1
					// and 4.
					if( dataCell.Attribute( docNamespace + "Index" ) != null ) // the export leaves out empty cells and numbers the next one
						column = int.Parse( dataCell.Attribute( docNamespace + "Index" ).Value ) - 1;

					var dataElement = dataCell.Element( docNamespace + "Data" );
					if( dataElement == null ) // an empty cell
					{
						// Advancing past a cell with no Data child keeps the later cells in their
						// right columns.
						++column;
						continue;
					}
					string cellType = dataElement.Attribute( docNamespace + "Type" ).Value; // String, Number, Boolean

					// Row 0 is the header, and its cell text names the property for that column.
					if( row == 0 )
					{
						fieldNames.Add( column, dataElement.Value );
					}
					else
					{
						SetProperty( def, fieldNames[ column ], dataElement.Value, cellType, worksheetName );
					}

					++column;
				}

				// Writes output only when verbose logging is on and this is the header row.
				LogDetails( fieldNames, def, row );

				if( row > 0 ) // skip the header row
				{
					// Dictionary.Add throws ArgumentException if a defId repeats within a keyed
					// kind.
					AddDef( def );
				}

				++row;
			}

			// row also counts the header, so row - 1 data rows were processed. A sheet with only a
			// header logs nothing.
			if( enableLogging && row > 1 ) // skip empty file
				Debug.LogWarning( "Processed " + ( row - 1 ) + " rows of '" + worksheetName + "'!" );
		}

		if( enableLogging )
			Debug.Log( "Completed DefData update." );

		if( md5diff )
		{
			// The hash is written before the binary file, and both files are overwritten.
			System.IO.StreamWriter file = System.IO.File.CreateText( fileMD5path );
			file.WriteLine( fileMD5 );
			file.Close();

			SaveToFile();
		}
	}

	private System.Object ParseValue( string value, string cellType, string propertyName )
	{
		switch( cellType )
		{
			case "String":
				return value;
			case "Number":
				// A dot decides the type. '2.5' becomes float 2.5 parsed with the invariant
				// culture, and '12' becomes int 12 parsed with the current culture.
				if( value.Contains( "." ) ) // float
				{
					return float.Parse( value, CultureInfo.InvariantCulture );
				}
				else // int
				{
					return int.Parse( value );
				}
			case "Boolean":
				// Boolean cells arrive as '1' or '0'. A 1 gives true, any other integer gives
				// false, and text that is not an integer throws FormatException.
				return( int.Parse( value ) == 1 ? true : false );
			default:
				Debug.LogError( "DefDataManager.ParseValue unknown cellType {0} encountered with value {1} for propertyName {2}", cellType, value, propertyName );
				break;
		}

		// Unknown cell types reach this point after being logged and yield null.
		return( null );
	}

	private void SetProperty( IDefinition def, string propertyName, string value, string cellType, string worksheetName = "" )
	{
		if( propertyName.Contains( "#" ) ) // skip - it's a comment-out property
		{
			return;
		}

		// hack exception for missions.matches - force it to be a string because it is "1" when it should be a null string.
		if( worksheetName == "mission" && propertyName == "matches" )
			cellType = "String";

		System.Object parsedValue = ParseValue( value, cellType, propertyName );

		try
		{
			// IDefinition.SetProperty assigns by name, and any exception it throws is caught
			// below.
			def.SetProperty( propertyName, parsedValue );
		}
		catch( Exception e )
		{
			string parsedType = parsedValue.GetType().ToString();
			string propertyType = def.GetType().GetProperty( propertyName ).PropertyType.ToString();

			// Only a mismatch between the parsed value's type and the property's type is reported.
			// Any other failure where the types match is swallowed, leaving that property at its
			// default.
			if( parsedType != propertyType )
			{
				Debug.LogError( "Exception: {0}\nSetting property {1} to value {2} as {3} expecting {4}.", e.Message, propertyName, value, parsedType, propertyType );
			}
		}
	}

	private void AddDef( IDefinition def )
	{
		// A keyed kind goes into both its dictionary and its list. Stat types and achievements go
		// only into their lists, which are read by position. A def of any other type is dropped
		// without notice.
		if( def is DefNavita )
		{
			DefNavita navitaDef = ( DefNavita )def;
			mDefData.navitaDefDictionary.Add( navitaDef.defId, navitaDef );
			mDefData.navitaList.Add( navitaDef );
		}
		else if( def is DefNavitaRank )
		{
			DefNavitaRank navitaRankDef = ( DefNavitaRank )def;
			mDefData.navitaRankDefDictionary.Add( navitaRankDef.defId, navitaRankDef );
			mDefData.navitaRankList.Add( navitaRankDef );
		}
		else if( def is DefEdcArray )
		{
			DefEdcArray edcArrayDef = ( DefEdcArray )def;
			mDefData.edcArrayDefDictionary.Add( edcArrayDef.defId, edcArrayDef );
			mDefData.edcArrayList.Add( edcArrayDef );
		}
		else if( def is DefEdcArrayUpgrade )
		{
			DefEdcArrayUpgrade edcArrayUpgradeDef = ( DefEdcArrayUpgrade )def;
			mDefData.edcArrayUpgradeDefDictionary.Add( edcArrayUpgradeDef.defId, edcArrayUpgradeDef );
			mDefData.edcArrayUpgradeList.Add( edcArrayUpgradeDef );
		}
		else if( def is DefEdcArrayUpgradeType )
		{
			DefEdcArrayUpgradeType edcArrayUpgradeTypeDef = ( DefEdcArrayUpgradeType )def;
			mDefData.edcArrayUpgradeTypeDefDictionary.Add( edcArrayUpgradeTypeDef.defId, edcArrayUpgradeTypeDef );
			mDefData.edcArrayUpgradeTypeList.Add( edcArrayUpgradeTypeDef );		
		}
		else if( def is DefAttackPriority )
		{
			DefAttackPriority attackPriorityDef = ( DefAttackPriority )def;
			mDefData.attackPriorityDefDictionary.Add( attackPriorityDef.defId, attackPriorityDef );
			mDefData.attackPriorityList.Add( attackPriorityDef );
		}
		else if( def is DefTargetMode )
		{
			DefTargetMode targetModeDef = ( DefTargetMode )def;
			mDefData.targetModeDefDictionary.Add( targetModeDef.defId, targetModeDef );
			mDefData.targetModeList.Add( targetModeDef );
		}
		else if( def is DefBuffType )
		{
			DefBuffType buffTypeDef = ( DefBuffType )def;
			mDefData.buffTypeDefDictionary.Add( buffTypeDef.defId, buffTypeDef );
			mDefData.buffTypeList.Add( buffTypeDef );
		}
		else if( def is DefMission )
		{
			DefMission missionDef = ( DefMission )def;
			mDefData.missionDefDictionary.Add( missionDef.defId, missionDef );
			mDefData.missionList.Add( missionDef );
		}
		else if( def is DefMissionType )
		{
			DefMissionType missionTypeDef = ( DefMissionType )def;
			mDefData.missionTypeDefDictionary.Add( missionTypeDef.defId, missionTypeDef );
			mDefData.missionTypeList.Add( missionTypeDef );
		}
		else if( def is DefMatch )
		{
			DefMatch matchDef = ( DefMatch )def;
			mDefData.matchDefDictionary.Add( matchDef.defId, matchDef );
			mDefData.matchList.Add( matchDef );
		}
		else if( def is DefGameStatType )
		{
			DefGameStatType gameStatTypeDef = ( DefGameStatType )def;
			mDefData.gameStatTypeList.Add( gameStatTypeDef );
		}
		else if( def is DefAchievement )
		{
			DefAchievement achievementDef = ( DefAchievement )def;
			mDefData.achievementList.Add( achievementDef );
		}
	}

	private void ParseMatchConstants( IEnumerable< XElement > worksheetXml, XNamespace docNamespace, bool enableLogging = true )
	{
		// Every row, the first included, is read as a name cell followed by a value cell, so this
		// sheet has no header row.
		IDefinition def = new DefMatchConstants();
		// make sure every property has a setting
		Dictionary< string, bool > propertiesFound = new Dictionary< string, bool >();
		// Marks every public property of DefMatchConstants as unset, so the checks below can
		// report names missing on either side.
		foreach( PropertyInfo propertyInfo in typeof( DefMatchConstants ).GetProperties() )
 		{
 			propertiesFound.Add( propertyInfo.Name, false );
 		}

		foreach( XElement element in worksheetXml )
		{
			IEnumerable< XElement > dataCells = element.Elements( docNamespace + "Cell" );
			string propertyName = dataCells.ElementAt( 0 ).Value;

			XElement dataElement = dataCells.ElementAt( 1 ).Element( docNamespace + "Data" );
			string cellType = dataElement.Attribute( docNamespace + "Type" ).Value; // String, Number, Boolean

			// This parse only feeds the log. SetProperty below parses the same text again to
			// assign it.
			System.Object value = ParseValue( dataCells.ElementAt( 1 ).Value, cellType, propertyName );

			if( enableLogging )
				Debug.Log( "Parsed matchConstants value " + propertyName + ": " + value + " (" + value.GetType() + ")" );

			SetProperty( def, propertyName, dataCells.ElementAt( 1 ).Value, cellType );

			// A name that is not in the class is reported here, but SetProperty has already been
			// tried for it.
			if( propertiesFound.ContainsKey( propertyName ) )
				propertiesFound[ propertyName ] = true;
			else
				Debug.LogError( "Constant {0} in matchConstants worksheet was not found in DefMatchConstants class - did you forget to add it?", propertyName );
		}

		// make sure every property has a setting
		foreach( string propertyName in propertiesFound.Keys )
		{
			if( !propertiesFound[ propertyName ] )
				Debug.LogError( "Property {0} was found in DefMatchConstants class, but was not found in matchConstants worksheet, so it will be uninitialized, please add a value in DefMatchConstants class", propertyName );
		}

		// Assigned even when errors were logged, so missing constants keep their defaults.
		mDefData.matchConstants = ( DefMatchConstants )def;
	}

	private void ParseNavitaAbilities( IEnumerable< XElement > worksheetXml, XNamespace docNamespace, bool enableLogging = true )
	{
		DefNavitaAbilities navitaAbilities = new DefNavitaAbilities();
		
		// make sure every property has a setting
		Dictionary< string, bool > propertiesFound = new Dictionary< string, bool >();
		foreach( PropertyInfo propertyInfo in typeof( DefNavitaAbilities ).GetProperties() )
		{
			propertiesFound.Add( propertyInfo.Name, false );
		}
		
		int row = 0;
		
		foreach( XElement element in worksheetXml )
		{
			// Unlike the matchConstants sheet, this one starts with a header row, which is
			// skipped.
			if( row == 0 ) // skip the header row
			{
				++row;
				continue;
			}

			IEnumerable< XElement > dataCells = element.Elements( docNamespace + "Cell" );
			// Column 0 holds the ability name, and each later column is a value for that ability.
			string propertyName = dataCells.ElementAt( 0 ).Value;

			int column = 0;

			foreach( XElement dataCell in element.Elements( docNamespace + "Cell" ) )
			{
				if( dataCell.Attribute( docNamespace + "Index" ) != null )
					column = int.Parse( dataCell.Attribute( docNamespace + "Index" ).Value ) - 1;

				// Skips the name cell, which this loop still meets because it walks every cell of
				// the row.
				if( column == 0 )
				{
					++column;
					continue;
				}

				XElement dataElement = dataCell.Element( docNamespace + "Data" );
				if( dataElement == null )
				{
					++column;
					continue;
				}
				
				if( mVerboseLogging )
					Debug.Log( "Parsed navitaAbilities value " + propertyName + ": " + dataElement.Value );
				
				// Every value is parsed as an invariant-culture float whatever the cell type, so
				// non-numeric text throws FormatException. For example, a row 'x | 1.5 | (empty) |
				// 2' calls SetCustomProperty with (1.5, 1) and (2, 3).
				navitaAbilities.SetCustomProperty( propertyName, float.Parse( dataElement.Value, CultureInfo.InvariantCulture ), column );

				++column;
			}
			
			// Whether a property counts as found depends only on the row's name matching a
			// property of DefNavitaAbilities.
			if( propertiesFound.ContainsKey( propertyName ) )
				propertiesFound[ propertyName ] = true;
			else
				Debug.LogError( "Constant {0} in navitaAbilities worksheet was not found in DefNavitaAbilities class - did you forget to add it?", propertyName );
		}

		// make sure every property has a setting
		foreach( string propertyName in propertiesFound.Keys )
		{
			if( !propertiesFound[ propertyName ] )
				Debug.LogError( "Property {0} was found in DefNavitaAbilities class, but was not found in navitaAbilities worksheet, so it will be uninitialized, please add a value in DefNavitaAbilities class", propertyName );
		}
		
		mDefData.navitaAbilities = navitaAbilities;
	}

	private void LogDetails( Dictionary< int, string > propertyNames, IDefinition def, int row )
	{
		if( mVerboseLogging && row == 0 ) // Header Row
		{
			foreach( int id in propertyNames.Keys )
			{
				Debug.Log( "Setting up Code Generator For Def Properties: " + propertyNames[ id ] );
			}
		}
		else // Property Row
		{
		}
	}

	//==============================================================================
	// Misc public methods
	//==============================================================================
	public int totalAchievementPointsAvailable
	{
		get
		{
			int total = 0;

			// Sums achievementPoints over the achievement list, and an empty list gives 0.
			foreach( DefAchievement achievementDef in GetAchievementDefs() )
			{
				total += achievementDef.achievementPoints;
			}

			return total;
		}
	}

	//==============================================================================
	// utils
	//==============================================================================
	public void DumpAll()
	{
		int count = GetNavitaDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetNavitaRankDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetEdcArrayDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetEdcArrayUpgradeDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetEdcArrayUpgradeTypeDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetAttackPriorityDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetTargetModeDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetMissionDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetMissionTypeDefs().Count;

		for( int i = 0; i < count; ++i ) {}

		count = GetMatchDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetGameStatTypeDefs().Count;

		for( int i = 1; i <= count; ++i ) {}

		count = GetAchievementDefs().Count;

		for( int i = 1; i <= count; ++i ) {}
	}
}
