/*
 * Data-only holder of match-wide tuning values: pulsar build, repair and salvage costs, camera
 * height limits, default HP and armor for pulsars, point-zero pulsars and navita portals, navita
 * threat and offset settings, and an armor cap. It has no logic, and each property is set only
 * through its private setter.
 */
using ConnectPointV2;

[System.Serializable]
public class DefMatchConstants : DefBase 
{
	public int PulsarCost { get; private set; }
	public int PulsarRepairCost { get; private set; }
	public int PulsarSalvagePercent { get; private set; }
	public float MinMatchCameraHeight { get; private set; }
	public float MaxMatchCameraHeight { get; private set; }
	public float PointZeroPulsarDefaultMaxHP { get; private set; }
	public float PointZeroPulsarDefaultArmor { get; private set; }
	public float PulsarDefaultMaxHP { get; private set; }
	public float PulsarDefaultArmor { get; private set; }
	public float NavitaPortalDefaultMaxHP { get; private set; }
	public float NavitaPortalDefaultArmor { get; private set; }
	public bool AlwaysShowHealthBars { get; private set; }
	public int NavitaStrengthForMaxThreatLevel { get; private set; }
	public float NavitaVerticalOffset { get; private set; }
	public float NavitaRandomOffsetLimit { get; private set; }
	public float PulsarVerticalOffset { get; private set; }
	public float MaxArmor { get; private set; }
}
