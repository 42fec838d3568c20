using UnityEngine;

// Shows the error message box; once an error was shown the game stops saving for this session.
public class ErrorHandler : Singleton<ErrorHandler>
{
	public bool errorOccurred;

	public static void ShowErrorMessageBox(string message)
	{
		Instance.errorOccurred = true;
		Debug.LogError("Error message box: " + message);
		GameObject box = Instantiate(Resources.Load("ErrorMessageBox")) as GameObject;
		box.GetComponent<ErrorMessageBox>().errorLabel.text = message;
	}
}
