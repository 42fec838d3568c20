using UnityEngine;

public class CustomInspectorTest : MonoBehaviour
{
	// Normally up here would be your class level member variables
	[SerializeField]
	private float mWidth = 5f;

	// accessor methods for things like pathologicalGames pooling
	public float width {
		get { return mWidth; }
		// Assignment only happens when the value differs, so equal values leave the field
		// untouched.
		set { if (mWidth != value) { 
				mWidth = value;
			}
		}
	}

	void Awake () {
	}
	void Start () {

	}
	void Update () {
	}
}
