using UnityEngine;

// Shows the error message box; once an error was shown the game stops saving for this session.
public class ErrorHandler : Singleton<ErrorHandler>
{
	public bool errorOccurred;

	public static void ShowErrorMessageBox(string message)
	{
		Instance.errorOccurred = true;
		Session.Log("Error message box: " + message);
		GameObject prefab = Resources.Load("ErrorMessageBox") as GameObject;
		if (prefab == null)
		{
			Debug.LogError("ErrorHandler: no ErrorMessageBox prefab to show: " + message);
			return;
		}
		GameObject box = Instantiate(prefab) as GameObject;
		box.GetComponent<ErrorMessageBox>().errorLabel.text = message;
	}
}
