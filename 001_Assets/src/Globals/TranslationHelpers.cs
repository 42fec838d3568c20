using UnityEngine;

// LLA vectors: x = latitude, y = longitude, z = altitude. World: x = east, y = up, z = north (local tangent plane).
public static class TranslationHelpers
{
	const double EARTH_RADIUS = 6378137.0;

	public static Vector3 RelativeLLA(Vector3 originLLA, Vector3 originWorld, Vector3 world)
	{
		Vector3 d = (world - originWorld) / LocationService.MetersPerWorldUnit; // world units a metre, as CameraRegion uses it
		double lat = originLLA.x + d.z / EARTH_RADIUS * 180.0 / System.Math.PI;
		double lon = originLLA.y + d.x / (EARTH_RADIUS * System.Math.Cos(originLLA.x * System.Math.PI / 180.0)) * 180.0 / System.Math.PI;
		return new Vector3((float)lat, (float)lon, originLLA.z + d.y);
	}

	public static Vector3 RelativeWorldPosition(Vector3 originLLA, Vector3 lla)
	{
		double north = ((double)lla.x - originLLA.x) * System.Math.PI / 180.0 * EARTH_RADIUS;
		double east = ((double)lla.y - originLLA.y) * System.Math.PI / 180.0 * EARTH_RADIUS * System.Math.Cos(originLLA.x * System.Math.PI / 180.0);
		return new Vector3((float)east, lla.z - originLLA.z, (float)north) * LocationService.MetersPerWorldUnit;
	}
}
