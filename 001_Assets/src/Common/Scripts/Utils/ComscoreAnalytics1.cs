/*
 * When Awake runs, sends one GET request to a tracking URL and starts a coroutine that waits until
 * the request completes.
 */
using UnityEngine;
using System.Collections;

public class ComscoreAnalytics1 : MonoBehaviour {


    private const string APPLICATION_ID = "YOUR_COMSCORE_APP_ID";
	private const string APPLICATION_NAME = "clandestine.anomaly";
	
	private string mComscoreUrl = "http://b.scorecardresearch.com/p?c1=2&c2=YOUR_COMSCORE_CLIENT_ID&ns_site=cmf-fmc&application_id={0}&content1=application&content2=game&class1=experimental.english&class2=application&name={1}";
	
	// Use this for initialization
	void Awake () 
	{
		// Slot {0} receives the application ID and {1} the application name; every other query
		// parameter is fixed in the template.
		string url = string.Format(mComscoreUrl, APPLICATION_ID, APPLICATION_NAME);
		WWW www = new WWW(url);
		StartCoroutine(WaitForRequest(www));
	}
	
	IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		
		if (www.error == null)
		{
		}
	}
}
