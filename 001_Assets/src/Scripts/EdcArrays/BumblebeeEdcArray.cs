/*
 * An EdcArray with several turrets and shot positions found among its children. Each turret aims
 * at one current target, each projectile spawns from the shot position at the given index, and
 * muzzle flashes are limited to four per target. When the array despawns, every turret rotation is
 * reset to identity.
 */
using UnityEngine;

public class BumblebeeEdcArray : EdcArray
{
	protected LookAtJoint[] turrets;
	public GameObject[] currentTargets;
	protected ShotPosition[] mShotPositions;

	public override void LocateObjects()
	{
		base.LocateObjects();
		turrets = GetComponentsInChildren<LookAtJoint>();
		mShotPositions = GetComponentsInChildren<ShotPosition>();
	}

	protected override void LookAtTargets()
	{
		if (pulsarOwner != null && pulsarOwner.isPowered && currentTarget != null)
		{
			int i = 0;
			foreach(LookAtJoint turret in turrets)
			{
				// A turret beyond the number of targets keeps its previous rotation, because i
				// advances only when a turret is given a target.
				if (i < mTargets.Count)
				{
					turret.transform.LookAt(mTargets[i].transform);
					i++;
				}
			}
		}
	}

	public override void OnDespawn()
	{
		base.OnDespawn();
		foreach(LookAtJoint turret in turrets)
		{
			turret.transform.rotation = Quaternion.identity;
		}
	}
	
	protected override void InstantiateProjectile(MatchActor target, int i)
	{
		// Index i has to be valid in mShotPositions; the projectile is taken from the shared
		// Projectiles pool.
		GameObject proj = PoolManager.Pools["Projectiles"].Spawn(projectile.gameObject, mShotPositions[i].transform.position, mShotPositions[i].transform.rotation);
		Projectile p = proj.GetComponent<Projectile>();
		p.targetMode = (Projectile.TargetMode)mEdcArrayDef.targetMode;
		p.damage = damage1;
		p.firingEdcArrayDef = mEdcArrayDef;
		p.instantiator = gameObject;
		p.SetTarget(target);
	}

	protected override void MuzzleFlash()
	{
		int i = 0;
		foreach(MuzzleFlash muzzleFlash in muzzleFlashes)
		{
			// With 2 targets, at most 8 flashes play, in child order.
			if (i < mTargets.Count * 4)
			{
				muzzleFlash.Play();
				i++;
			}
		}
	}
}
