using UnityEngine;

// The device's position (GPS) and heading (compass), the origins the world is laid out from, and the player marker.
// LLA vectors: x = latitude, y = longitude, z = altitude. World position (0,0,0) is at originLLA.
public class LocationService : Singleton<LocationService>
{
	public static float MetersPerWorldUnit = 1f;
	private const float COMPASS_SLERP_SPEED = 2f;

	public System.Action OnFirstLocationRead;
	public System.Action OnError;

	public Vector3 deviceLLA;
	public Vector3 rawDeviceLLA;
	public Vector3 originLLA;
	public Vector3 gameOriginLLA;
	public Vector3 matchOriginLLA;
	public Vector3 cameraWorldPosition;

	public Transform playerMarker;
	public float playerMarkerYOffset;

	public Transform northReference;
	public Transform slerpedNorthReference;
	public Quaternion cameraCompassOrientation = Quaternion.identity;
	public bool useMagneticHeading;
	public bool showLLALabel = true; // read by the LLA label overlay only (a developer tool)
	public bool isInitialized;
	public bool isRunning;

	private bool mFailed;

	public override void Awake()
	{
		base.Awake();
		ClandestineMap map = FindObjectOfType<ClandestineMap>();
		playerMarker = (map != null && map.playerMarkerPrefab != null ? Instantiate(map.playerMarkerPrefab) as GameObject : new GameObject()).transform;
		playerMarker.name = "PlayerMarker";
		northReference = new GameObject("NorthReference").transform;
		slerpedNorthReference = new GameObject("SlerpedNorthReference").transform;
		northReference.parent = transform;
		slerpedNorthReference.parent = transform;
		Input.compass.enabled = true;
		Input.location.Start();
	}

	private void Update()
	{
		LocationServiceStatus status = Input.location.status;
		isRunning = status == LocationServiceStatus.Running;
		if (status == LocationServiceStatus.Failed && !mFailed)
		{
			mFailed = true;
			Session.Log("Location service failed");
			if (OnError != null)
			{
				OnError();
			}
		}
		if (!isRunning)
		{
			return;
		}

		LocationInfo data = Input.location.lastData;
		rawDeviceLLA = new Vector3(data.latitude, data.longitude, data.altitude);
		deviceLLA = rawDeviceLLA;
		if (!isInitialized)
		{
			isInitialized = true;
			originLLA = deviceLLA;
			if (OnFirstLocationRead != null)
			{
				OnFirstLocationRead();
			}
		}

		float heading = useMagneticHeading ? Input.compass.magneticHeading : Input.compass.trueHeading;
		Camera cam = Camera.main;
		northReference.rotation = Quaternion.Euler(0f, (cam != null ? cam.transform.eulerAngles.y : 0f) - heading, 0f);
		float t = Time.deltaTime * COMPASS_SLERP_SPEED;
		slerpedNorthReference.rotation = Quaternion.Slerp(slerpedNorthReference.rotation, northReference.rotation, t);
		cameraCompassOrientation = Quaternion.Slerp(cameraCompassOrientation, Quaternion.Euler(0f, -heading, 0f), t);

		SetPlayerMarkerYOffset();
	}

	public void SetPlayerMarkerYOffset()
	{
		Vector3 position = TranslationHelpers.RelativeWorldPosition(originLLA, deviceLLA);
		position.y = playerMarkerYOffset;
		playerMarker.position = position;
	}

	public void SetGameOrigin(Vector3 lla)
	{
		gameOriginLLA = lla;
		originLLA = lla;
		SetPlayerMarkerYOffset();
	}

	public void SetMatchOrigin(Vector3 lla)
	{
		matchOriginLLA = lla;
		originLLA = lla;
		SetPlayerMarkerYOffset();
	}

	public static Vector3 GetCameraLLA(Camera cam)
	{
		return TranslationHelpers.RelativeLLA(Instance.originLLA, Vector3.zero, cam.transform.position);
	}

	public static Vector3 GetCameraLookingAtLLA(Camera cam)
	{
		Ray ray = new Ray(cam.transform.position, cam.transform.forward);
		float distance;
		if (!new Plane(Vector3.up, Vector3.zero).Raycast(ray, out distance))
		{
			distance = 0f;
		}
		return TranslationHelpers.RelativeLLA(Instance.originLLA, Vector3.zero, ray.GetPoint(distance));
	}
}
