/*
 * Runs an aura that gives each listed buff to nearby navita and takes it back when they leave.
 * Every 0.25 seconds a coroutine gathers colliders within mRadius on the navita layer and maps
 * them to pooled Navita by GameObject name. It then compares them with mInBuffRange: newcomers get
 * the buffs and absent ones lose them. Enabling starts polling at the default 10-unit radius.
 * Disabling or destroying the component strips the buffs from every tracked navita. The owner
 * passed to CreateBuff, and any navita with its defId, is never buffed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DarkTonic.MasterAudio;

public class NavitaPassiveEffect : MonoBehaviour
{
	public struct Buff
	{
		public BuffType buffType;
		public float buffValue;
	}

	/// <summary>
	/// Polling period in seconds, so entering or leaving range can register up to a quarter second
	/// late.
	/// </summary>
	static float PASSIVE_EFFECT_CHECK_FREQUENCY = 0.25f;

	List<Buff> mBuffs = new List<Buff>();

	List<Navita> mInBuffRange;

	Navita mNavita;
	float mRadius;

	List<Navita> mTempNavitaCurrentlyInBuffRange = new List<Navita>();

	public void CreateBuff(BuffType buffType, float buffValue, Navita navita=null)
	{
		var b = new Buff();
		b.buffType = buffType;
		b.buffValue = buffValue;
		mBuffs.Add(b);

		// Each call overwrites the owner, so the navita passed in the most recent call, or null,
		// decides who is excluded.
		mNavita = navita;
	}

	public void Activate(float radius=10f)
	{
		StartCoroutine("CheckAuraRange");
		// OnDisable empties the previous list before OnEnable reaches this again.
		mInBuffRange = new List<Navita>();
		mRadius = radius;
	}

	public void Deactivate()
	{
		StopCoroutine("CheckAuraRange");
	}

	void OnEnable()
	{
		Activate();
	}

	void OnDisable()
	{
		Deactivate();

		// Takes the aura's buffs back from everyone still tracked, so none keeps the bonus while
		// the aura is off.
		for (int i = 0; i < mInBuffRange.Count; i++)
		{
			NavitaLeftRange(mInBuffRange[i]);
		}
		mInBuffRange.Clear();
	}

	IEnumerator CheckAuraRange()
	{
		while (true)
		{
			yield return new WaitForSeconds(PASSIVE_EFFECT_CHECK_FREQUENCY);

			var colliders = Physics.OverlapSphere(transform.position, mRadius, MatchMasks.navita);

			mTempNavitaCurrentlyInBuffRange.Clear();

			Collider col = null;
			for (int i = 0; i < colliders.Length; i++)
			{
				col = colliders[i];
				// Colliders whose name is not a NavitaPool key are ignored.
				if (PoolManager.NavitaPool.ContainsKey(col.name))
				{
					var navita = PoolManager.NavitaPool[col.name];

					// Skips the owner and every navita with the same defId, so an aura never buffs
					// its own kind.
					if (mNavita != null && (navita.uniqueId == mNavita.uniqueId || navita.defId == mNavita.defId))
					{
						continue;
					}

					// Only newly seen navita get buffs, so staying in range does not stack them on
					// each tick.
					if (!mInBuffRange.Contains(navita))
					{
						mInBuffRange.Add(navita);
						NavitaEnteredRange(navita);
					}

					mTempNavitaCurrentlyInBuffRange.Add(navita);
				}
			}

			// Any tracked navita missing from this tick's overlap has left; after Remove, i--
			// revisits the element that shifted into slot i.
			for (int i = 0; i < mInBuffRange.Count; i++)
			{
				var navita = mInBuffRange[i];
				if (!mTempNavitaCurrentlyInBuffRange.Contains(navita))
				{
					NavitaLeftRange(navita);
					mInBuffRange.Remove(navita);
					i--;
				}
			}
		}
	}

	public void NavitaEnteredRange(Navita navita)
	{
		Buff b;
		for (int i = 0; i < mBuffs.Count; i++)
		{
			b = mBuffs[i];
			navita.ApplyBuff(b.buffType, b.buffValue);
		}
	}

	/// <summary>
	/// Mirrors NavitaEnteredRange with the same type and value pairs, so the two must stay
	/// symmetric.
	/// </summary>
	public void NavitaLeftRange(Navita navita)
	{
		Buff b;
		for (int i = 0; i < mBuffs.Count; i++)
		{
			b = mBuffs[i];
			navita.RemoveBuff(b.buffType, b.buffValue);
		}
	}

	public void RemoveAllBuffs()
	{
		mBuffs.Clear();
	}

	void OnDestroy()
	{
		// Cleanup is skipped when a match instance exists but is not running.
		if (Match.HasPrivateInstance() && !Match.Instance.matchRunning)
		{
			return;
		}

		if (mInBuffRange == null)
		{
			return;
		}

		for (int i = 0; i < mInBuffRange.Count; i++)
		{
			NavitaLeftRange(mInBuffRange[i]);
		}
	}
}
