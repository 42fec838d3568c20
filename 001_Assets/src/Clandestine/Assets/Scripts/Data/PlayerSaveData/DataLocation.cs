/*
 * Serializable location record. Init zeroes the coordinates, empties the name and clears
 * isOriginSet.
 */
using System;

[Serializable]
public class DataLocation
{
	public string name;
	public float longitude;
	public float latitude;
	public float altitude;
	public bool isOriginSet;

	public DataLocation()
	{
	}

	public void Init()
	{
		this.longitude = 0f;
		this.latitude = 0f;
		this.altitude = 0f;
		this.isOriginSet = false;
		this.name = string.Empty;
	}
}
