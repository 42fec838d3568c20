using System.Collections.Generic;
using System.Reflection;

// one list a sheet row, indexed by rank (= the sheet's column 1..N)
[System.Serializable]
public class DefNavitaAbilities : DefBase 
{
	public List<float> BinderBlinkCooldown { get; private set; }
	public List<float> BinderBlinkChargeDuration { get; private set; }
	public List<float> BinderBlinkTravelDistance { get; private set; }
	public List<float> BinderBlinkRadius { get; private set; }
	public List<float> BinderBlinkNumberOfNavita { get; private set; }
	public List<float> DeadboltSuicideMaxDistance { get; private set; }
	public List<float> DeadboltSuicideDamage { get; private set; }
	public List<float> DeadboltSuicideChargeTime { get; private set; }
	public List<float> DeadboltSuicideHealthPercent { get; private set; }
	public List<float> ProliferatorSpawnNavitaCooldown { get; private set; }
	public List<float> BlockaderVolleyNumShots { get; private set; }
	public List<float> BlockaderVolleyShotDelay { get; private set; }
	public List<float> HarvesterHealCooldown { get; private set; }
	public List<float> HarvesterHealRadius { get; private set; }
	public List<float> HarvesterHealHpPerSecond { get; private set; }
	public List<float> HarvesterQuantumWakeCooldown { get; private set; }
	public List<float> HarvesterQuantumWakeLifetime { get; private set; }
	public List<float> HarvesterQuantumWakeSpeedBuffValue { get; private set; }
	public List<float> HarvesterQuantumWakeSpeedBuffDuration { get; private set; }
	public List<float> ScramblerBurstCooldown { get; private set; }
	public List<float> ScramblerBurstDamage { get; private set; }

	public void SetCustomProperty(string name, float value, int column)
	{
		PropertyInfo property = GetType().GetProperty(name);
		if (property == null)
			return;
		List<float> values = property.GetValue(this, null) as List<float>;
		if (values == null)
		{
			values = new List<float>();
			property.SetValue(this, values, null);
		}
		while (values.Count <= column)
			values.Add(0f);
		values[column] = value;
	}

	public float GetBinderBlinkCooldown(int rank) { return BinderBlinkCooldown[rank]; }
	public float GetBinderBlinkChargeDuration(int rank) { return BinderBlinkChargeDuration[rank]; }
	public float GetBinderBlinkTravelDistance(int rank) { return BinderBlinkTravelDistance[rank]; }
	public float GetBinderBlinkRadius(int rank) { return BinderBlinkRadius[rank]; }
	public float GetBinderBlinkNumberOfNavita(int rank) { return BinderBlinkNumberOfNavita[rank]; }
	public float GetDeadboltSuicideMaxDistance(int rank) { return DeadboltSuicideMaxDistance[rank]; }
	public float GetDeadboltSuicideDamage(int rank) { return DeadboltSuicideDamage[rank]; }
	public float GetDeadboltSuicideChargeTime(int rank) { return DeadboltSuicideChargeTime[rank]; }
	public float GetDeadboltSuicideHealthPercent(int rank) { return DeadboltSuicideHealthPercent[rank]; }
	public float GetProliferatorSpawnNavitaCooldown(int rank) { return ProliferatorSpawnNavitaCooldown[rank]; }
	public float GetBlockaderVolleyNumShots(int rank) { return BlockaderVolleyNumShots[rank]; }
	public float GetBlockaderVolleyShotDelay(int rank) { return BlockaderVolleyShotDelay[rank]; }
	public float GetHarvesterHealCooldown(int rank) { return HarvesterHealCooldown[rank]; }
	public float GetHarvesterHealRadius(int rank) { return HarvesterHealRadius[rank]; }
	public float GetHarvesterHealHpPerSecond(int rank) { return HarvesterHealHpPerSecond[rank]; }
	public float GetHarvesterQuantumWakeCooldown(int rank) { return HarvesterQuantumWakeCooldown[rank]; }
	public float GetHarvesterQuantumWakeLifetime(int rank) { return HarvesterQuantumWakeLifetime[rank]; }
	public float GetHarvesterQuantumWakeSpeedBuffValue(int rank) { return HarvesterQuantumWakeSpeedBuffValue[rank]; }
	public float GetHarvesterQuantumWakeSpeedBuffDuration(int rank) { return HarvesterQuantumWakeSpeedBuffDuration[rank]; }
	public float GetScramblerBurstCooldown(int rank) { return ScramblerBurstCooldown[rank]; }
	public float GetScramblerBurstDamage(int rank) { return ScramblerBurstDamage[rank]; }
}
