using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game data: the shipped def_data resource as AppStartupState loads it, and the editor job that writes it from the spreadsheet.
public class DefinitionTests : GameTest
{
	[Fact]
	public void ShippedDefsNameTheArraysNavitasMissionsAndMatches()
	{
		Localization.language = "English"; // a fresh start's texts (Localization keeps them between tests)
		DefDataManager defs = Singleton<DefDataManager>.Instance;
		defs.Load(false, true);

		DefEdcArray gnat = defs.GetEdcArrayDef(12);
		Assert.Equal(("Gnat", 60, true, 1), (gnat.prefabName, gnat.baseCost, gnat.startsUnlocked, gnat.displayOrder));
		Assert.False(defs.GetEdcArrayDef(2).startsUnlocked);
		Assert.Null(defs.GetEdcArrayDef(99));

		DefNavita deadbolt = defs.GetNavitaDef(2);
		Assert.Equal("Deadbolt", deadbolt.prefabName);
		Assert.Equal(new[] { 4, 5, 6 }, deadbolt.GetRankDefs().Skip(1).Select(r => r.defId));
		Assert.Equal(130f, defs.GetNavitaDef(1).GetRankDef(3).maxHp);

		Assert.Equal(new[] { 7, 8, 9 }, defs.GetMissionDef(7).GetMatchDefs().Select(m => m.defId));
		DefMatch last = defs.GetMatchDef(9);
		Assert.Equal((7, 3), (last.missionDef.defId, last.missionSubNumber));
		Assert.Null(last.GetNextMatchDef());
		Assert.Equal(2, defs.GetMatchDef(1).GetNextMatchDef().defId);
		Assert.All(defs.GetMatchDefs(), m => Assert.NotNull(m.missionDef));

		Assert.Equal((40, 75f, false), (defs.matchConstants.PulsarCost, defs.matchConstants.MaxArmor, defs.matchConstants.AlwaysShowHealthBars));
		Assert.Equal((8f, 6f), (defs.navitaAbilities.GetBinderBlinkCooldown(1), defs.navitaAbilities.GetBinderBlinkCooldown(3)));
		Assert.Equal(1.25f, defs.navitaAbilities.GetDeadboltSuicideChargeTime(2));
		Assert.Equal(44, defs.GetGameStatTypeDefs().Count);
		Assert.NotEmpty(defs.GetTips());
	}

	[Fact]
	public void EditorJobWritesDefsFromTheSpreadsheetThatLoadReads()
	{
		Localization.language = "English"; // the real texts, before the project folder moves (Localization keeps them)
		string project = System.IO.Path.Combine(dataFolder, "project");
		string sheetFolder = Directory.CreateDirectory(System.IO.Path.Combine(project, "Assets/Game/Defs/DefData")).FullName;
		Directory.CreateDirectory(System.IO.Path.Combine(project, "Assets/Game/Defs/Resources"));
		Application.SetFolders(project, Application.persistentDataPath, Application.temporaryCachePath);
		File.WriteAllText(System.IO.Path.Combine(sheetFolder, "defdata.xml"), "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">"
			+ Sheet("Sheet1", "S:junk")
			+ Sheet("matchConstants", "S:PulsarCost N:77", "S:MaxArmor N:12.5", "S:AlwaysShowHealthBars B:1")
			+ Sheet("navitaAbilities", "S:name S:rank1 S:rank2", "S:BinderBlinkCooldown N:9.0 N:4.5")
			+ Sheet("navita", "S:defId S:prefabName", "N:5 S:Scourger")
			+ Sheet("edcArray", "S:defId S:#note S:prefabName S:baseCost B:startsUnlocked S:noSuchColumn", "N:3 S:anything S:Gnat N:40 B:1 N:1", "N:4 3=S:Merlin N:90 B:0 N:2")
			+ Sheet("mission", "S:defId S:matches", "N:1 N:1")
			+ Sheet("match", "S:defId S:musicWin", "N:1 S:Win")
			+ "</Workbook>");

		DefDataManager defs = Singleton<DefDataManager>.Instance;
		string home = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(project); // the parser writes def_data.bytes relative to the project folder
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE"); // a comma for decimals: the sheet's numbers are written with dots
		try {
			defs.ParseXmlDefData(false);
			defs.Load(true);
		} finally {
			Directory.SetCurrentDirectory(home);
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Equal((77, 12.5f, true), (defs.matchConstants.PulsarCost, defs.matchConstants.MaxArmor, defs.matchConstants.AlwaysShowHealthBars));
		Assert.Equal((9f, 4.5f), (defs.navitaAbilities.GetBinderBlinkCooldown(1), defs.navitaAbilities.GetBinderBlinkCooldown(2)));
		Assert.Equal("Scourger", defs.GetNavitaDef(5).prefabName);
		Assert.Equal(new[] { ("Gnat", 40, true), ("Merlin", 90, false) }, defs.GetEdcArrayDefs().Select(a => (a.prefabName, a.baseCost, a.startsUnlocked)));
		Assert.Equal("Merlin", defs.GetEdcArrayDef(4).prefabName);
		Assert.Equal("1", defs.GetMissionDef(1).matches);
		Assert.Equal(("Win", 1), (defs.GetMatchDef(1).musicWin, defs.GetMatchDef(1).missionDef.defId));
	}

	// A worksheet: one row a string, cells "S:text", "N:number" or "B:0/1", after "3=" the third column (the cells before it empty, left out).
	static string Sheet(string name, params string[] rows)
	{
		return "<Worksheet ss:Name=\"" + name + "\"><Table>" + string.Concat(rows.Select(row => "<Row>" + string.Concat(row.Split(' ').Select(cell => (cell[1] == '=' ? "<Cell ss:Index=\"" + cell[0] + "\">" : "<Cell>")
			+ "<Data ss:Type=\"" + (cell[cell.IndexOf(':') - 1] == 'S' ? "String" : cell[cell.IndexOf(':') - 1] == 'N' ? "Number" : "Boolean") + "\">" + cell.Substring(cell.IndexOf(':') + 1) + "</Data></Cell>")) + "</Row>")) + "</Table></Worksheet>";
	}
}
