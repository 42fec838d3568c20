// Stand-in for the metaio AR SDK's Unity components (the device's AR camera, orientation tracker and SDK callbacks).
using System;
using UnityEngine;

public class metaioSDK : MonoBehaviour { }

public class metaioDeviceCamera : MonoBehaviour { }

// The AR camera turns with the device: its heading is the compass heading, its pitch the device's tilt.
public class metaioCamera : MonoBehaviour
{
	void Update() { transform.rotation = Quaternion.Euler(-Input.tilt, Input.compass.trueHeading, 0f); }
}

// The SDK is ready as soon as it starts.
public class metaioCallback : MonoBehaviour
{
	public Action OnSDKReady;
	void Start() { if (OnSDKReady != null) OnSDKReady(); }
}

public class metaioTracker : MonoBehaviour
{
	public bool isRelativePositioning, isCalibrated, IsGoodTimeToCalibrate;
	public Vector2 geoLocation;
	public Transform dummyRotation;

	void Awake() { if (dummyRotation == null) dummyRotation = transform; }

	// Calibrates once the game allows it; the game's build of the SDK then calls MetaioManager.Calibrated() (found by name, as Unity finds messages).
	void Update()
	{
		if (!IsGoodTimeToCalibrate || isCalibrated) return;
		isCalibrated = true;
		Type manager = Type.GetType("MetaioManager, Assembly-CSharp");
		if (manager != null) manager.GetMethod("Calibrated").Invoke(null, null);
	}
}

namespace metaio
{
	public static class MetaioSDKUnity
	{
		public static void stopCamera() { }
		public static void deleteMetaioSDKUnity() { }
	}
}
