/// <summary>
/// Extends the two-button data with a progress value. The base constructor runs first with centered
/// true and sets the prefab to "DialogTwoButtons", and this constructor then replaces that with its
/// own prefab name.
/// </summary>
public class DialogDataTwoButtonsWithProgressBar : DialogDataTwoButtons
{    
    public float progressBarValue;

    public DialogDataTwoButtonsWithProgressBar(string text, 
                                                EventManager.VoidDelegate buttonOneClicked, 
                                                EventManager.VoidDelegate buttonTwoClicked, 
                                                string buttonOneText, 
                                                string buttonTwoText, 
                                                float progressBarValue) : base(text, buttonOneClicked, buttonTwoClicked, buttonOneText, buttonTwoText)
    {
        this.prefabName = "DialogTwoButtonsWithProgressBar";
		this.progressBarValue = progressBarValue;
	}
}
