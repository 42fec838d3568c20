/*
 * Dropdown of match files. It always lists "None", adds a fixed set of audio match names in the
 * editor, and hides itself in release builds. Choosing an entry appends ".xml" to its name; when
 * that is a real match, the file name goes to Operations and the selected match panel opens.
 */
using UnityEngine;

public class MatchSelectionDropdown : Singleton<MatchSelectionDropdown>
{
    public tk2dUIDropDownMenu matchMenu;

    private string[] fileNames;

    public string currentFileName;

	// Use this for initialization
	void Start ()
	{
        matchMenu.ItemList.Add("None");

        if (Application.isEditor)
        {
            matchMenu.ItemList.Add("Audio_Binder");
			matchMenu.ItemList.Add("Audio_Blockader");
		    matchMenu.ItemList.Add("Audio_Deadbolt");
			matchMenu.ItemList.Add("Audio_Harvester");
			matchMenu.ItemList.Add("Audio_Proliferator");
			matchMenu.ItemList.Add("Audio_Scourger");
			matchMenu.ItemList.Add("Audio_Scrambler");
        }

        matchMenu.UpdateList();

        gameObject.SetActive(!Constants.RELEASE_BUILD);
    }

	private void OnEnable()
	{
        matchMenu.OnSelectedItemChange += Select;
	}

	private void OnDisable()
	{
        matchMenu.OnSelectedItemChange -= Select;
	}

    /// <summary>
    /// Returns false for the "None" entry and for an empty selection, which becomes just ".xml".
    /// </summary>
    public bool IsMatchSelected()
    {
        return !currentFileName.Contains("None") && !currentFileName.Equals(".xml");
    }

    void Select()
    {
        currentFileName = matchMenu.SelectedItem + ".xml";

        if (IsMatchSelected())
        {
            Singleton<Operations>.Instance.selectedFileName = currentFileName;
            Singleton<Operations>.Instance.ShowSelectedMatchPanel();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive (!Constants.RELEASE_BUILD);
        // Resets the menu to its first entry, "None".
        matchMenu.Index = 0;
    }
}
