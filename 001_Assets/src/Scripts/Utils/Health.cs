/*
 * Tracks current and maximum hit points. Current HP is filled to the maximum in Start, and
 * SetCurHp and ModifyHp keep it between 0 and maxHp.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
	public float maxHp;

	public float curHp{ get; private set;}

	// Use this for initialization
	void Start () 
	{
		GiveFullHp();
	}

	public void GiveFullHp()
	{
		curHp = maxHp;
	}

	public void SetCurHp(float newCurHp)
	{
		curHp = Mathf.Clamp(newCurHp, 0f, maxHp);
	}

	public void SetMaxHp(float newMaxHp)
	{
		// This leaves curHp unchanged, so curHp can stay above the new maximum until the next
		// change to it.
		maxHp = newMaxHp;
	}

	public void ModifyHp(float delta)
	{
		curHp += delta;
		// For example, with maxHp 100, curHp 30 and a delta of -50, the sum is -20, which is
		// clamped to 0.
		if (curHp <= 0f)
			curHp = 0f;
		else if (curHp >= maxHp)
			curHp = maxHp;
	}

	public float PercentHealth()
	{
		return curHp / maxHp;
	}

	public bool IsFullHp()
	{
		return (PercentHealth () >= 1.0f);
	}

	public bool IsAlive()
	{
		return (curHp > 0);
	}

	public void SetUniqueId(string uniqueId)
	{
	}
}
