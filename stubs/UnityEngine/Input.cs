// Stand-in for UnityEngine.Input and the device sensors: fed by the host and tests, Down/Up flags last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public struct LocationInfo
	{
		public float latitude, longitude, altitude, horizontalAccuracy;
		public double timestamp;
	}

	public class Compass
	{
		public bool enabled;
		public float trueHeading, magneticHeading;
	}

	public class LocationService
	{
		public bool isEnabledByUser = true;
		public LocationServiceStatus status { get; internal set; }
		public LocationInfo lastData { get; internal set; }
		public void Start(float desiredAccuracyInMeters = 10f, float updateDistanceInMeters = 10f) { status = !isEnabledByUser ? LocationServiceStatus.Failed : lastData.timestamp > 0 ? LocationServiceStatus.Running : LocationServiceStatus.Initializing; }
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> sKeys = new HashSet<KeyCode>(), sKeysDown = new HashSet<KeyCode>();
		static readonly bool[] sButtons = new bool[3], sDown = new bool[3], sUp = new bool[3];
		static readonly List<Touch> sTouches = new List<Touch>();
		static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
		public static Vector3 mousePosition, acceleration;
		public static Compass compass = new Compass();
		public static LocationService location = new LocationService();
		internal static float tilt; // the device's tilt, upward positive: the metaio stand-in's camera reads it, as the SDK reads the device's sensors

		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return sButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return sDown[button]; }
		public static bool GetMouseButtonUp(int button) { return sUp[button]; }
		public static int touchCount { get { return sTouches.Count; } }
		public static Touch GetTouch(int index) { return sTouches[index]; }
		public static float GetAxis(string axisName) { return sAxes.TryGetValue(axisName, out float v) ? v : 0f; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && sKeys.Add(key)) sKeysDown.Add(key);
			if (!down) sKeys.Remove(key);
		}
		public static void SetMouse(Vector3 position, bool down, int button = 0)
		{
			mousePosition = position;
			if (down != sButtons[button]) (down ? sDown : sUp)[button] = true;
			sButtons[button] = down;
		}
		public static void SetAxis(string axisName, float value) { sAxes[axisName] = value; }
		public static void AddTouch(Touch touch) { sTouches.Add(touch); }
		public static void ClearTouches() { sTouches.Clear(); }
		public static void SetHeading(float degrees) { compass.trueHeading = compass.magneticHeading = degrees; }
		public static void SetTilt(float degrees) { tilt = degrees; }
		public static void SetLocation(float latitude, float longitude, float altitude = 0f, float accuracy = 5f)
		{
			location.lastData = new LocationInfo { latitude = latitude, longitude = longitude, altitude = altitude, horizontalAccuracy = accuracy, timestamp = 1.5e9 + Time.realtimeSinceStartup };
			if (location.status == LocationServiceStatus.Initializing) location.status = LocationServiceStatus.Running;
		}

		internal static void EndFrame()
		{
			sKeysDown.Clear();
			System.Array.Clear(sDown, 0, 3);
			System.Array.Clear(sUp, 0, 3);
			sAxes.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			sKeys.Clear();
			System.Array.Clear(sButtons, 0, 3);
			sTouches.Clear();
			mousePosition = acceleration = Vector3.zero;
			compass = new Compass();
			tilt = 0f;
			location = new LocationService();
		}
	}
}
