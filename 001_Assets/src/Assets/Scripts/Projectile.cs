/*
 * Moves a pooled projectile toward a target each frame and resolves what it hits. Update picks the
 * flight routine from flyMode: a straight line or a sine-shaped lob arc. A trigger collision is
 * routed by targetMode to the pulsar/EDC array handler or the Navita/portal handler, and a lob can
 * also impact when it comes down to ground height. HandleImpact then spawns the hit effect, runs
 * whichever explosion, slow and damage-over-time modifiers are enabled, plays the impact sound and
 * despawns the object. OnSpawn and OnDespawn reset the per-flight state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class Projectile : MonoBehaviour
{
	public ProjectileType projectileType = new ProjectileType();
	public enum FireMode
	{
		straight = 0,
		lob
	}

	public static float NAVITA_PORTAL_DAMAGE_DAMPING_FACTOR = 0.2f;

	public enum TargetMode
	{
		edc = 1,
		navita,
		map
	}

	public bool followEnemy = true;
	public Vector3 rotation = Vector3.zero;
	/// <summary>
	/// Chooses which collision handler OnTriggerEnter uses; map has no case there, so collisions in
	/// that mode are not handled.
	/// </summary>
	public Projectile.TargetMode targetMode = Projectile.TargetMode.edc;
	[HideInInspector]
	public MatchActor target;
	[HideInInspector]
	public string impactSoundEffectString;

	/// <summary>
	/// Stays 0 until SetTarget is first called, and CheckIfTargetRemoved ignores 0.
	/// </summary>
	private int mTargetUniqueId;

	/// <summary>
	/// Positive values damage; in EDC mode a zero or negative value heals a placed pulsar instead.
	/// </summary>
	[HideInInspector]
	public float damage;
	/// <summary>
	/// Copy of followEnemy taken at spawn and restored on despawn, so each pooled flight starts
	/// with the same setting.
	/// </summary>
	private bool cacheFollowEnemy;

	[HideInInspector]
	public Vector3 startPos = Vector3.zero;
	[HideInInspector]
	public Vector3 endPos = Vector3.zero;

	// Flight
	public GameObject instantiator;
	public DefEdcArray firingEdcArrayDef;
	public FireMode flyMode = FireMode.straight;
	public float lobHeight;
	public float speed;
	public float speedBuff = 0f;
	/// <summary>
	/// Arc height added in the most recent Lob frame; Lob tests it together with ground height
	/// before calling HandleImpact.
	/// </summary>
	private float changeInHeight;
	public float rotationSpeed = 0f;

	/// <summary>
	/// Effective speed, e.g. speed 2 with speedBuff 0.5 gives 2.5.
	/// </summary>
	public float Speed
	{
		get { return speed + speedBuff; }
	}

	// Hit
	public Explosion explosion;
	public Slow slow;
	public DamageOverTime damageOverTime;
	private float time = 0f;
	/// <summary>
	/// Set by HandleImpact and cleared by OnSpawn; while true, OnTriggerEnter ignores further
	/// collisions.
	/// </summary>
	private bool executed = false;
	public GameObject hitEffect;
	private Pulsar hitPulsar;

	private void Init()
	{
	}

	/// <summary>
	/// Position, time and the followEnemy copy are read at once. The aim waits until end of frame,
	/// so it uses target and followEnemy values assigned after spawning in the same frame.
	/// </summary>
	private IEnumerator OnSpawn()
	{
		executed = false;
		startPos = transform.position;
		time = 0f;
		cacheFollowEnemy = followEnemy;
		yield return new WaitForEndOfFrame();
		//If the projectile does not follow its target, aim at the target's position at spawn time.
		if (target != null && !followEnemy)
		{
			endPos = target.transform.position;
		}
		transform.LookAt(endPos);
	}

	/// <summary>
	/// The activeInHierarchy guard keeps an already despawned instance from being despawned again.
	/// </summary>
	public void ReturnToPool()
	{
		if(gameObject.activeInHierarchy)
		{
			PoolManager.Pools["Projectiles"].Despawn(gameObject);
		}
	}

	public void CheckIfTargetRemoved(int uniqueId)
	{
		// Lobbed shots keep flying after their target is removed, so only non-lob projectiles
		// aimed at the removed id are returned.
		if (mTargetUniqueId != 0 && mTargetUniqueId == uniqueId && flyMode != FireMode.lob)
		{
			ReturnToPool();
		}
	}

	public void SetTarget(MatchActor newTarget)
	{
		// newTarget must be non-null because its uniqueId is read.
		target = newTarget;
		mTargetUniqueId = newTarget.uniqueId;
	}

	// Flight routines
	private void Straight()
	{
		if (followEnemy && target != null && target.IsAlive())
		{
			endPos = target.transform.position;
			transform.LookAt(endPos);
		}

		// Speed is scaled by 10 per second, e.g. Speed 2 moves 20 units per second along local
		// forward.
		transform.Translate(Vector3.forward * (Speed * 10f) * Time.deltaTime);
		if (rotationSpeed > 0)
		{
			// rotation.z accumulates and the whole vector is applied each frame, so the spin per
			// frame grows over the flight.
			rotation.z += rotationSpeed * Time.deltaTime;
			transform.Rotate(rotation);
		}
	}

	private void Lob()
	{
		if (followEnemy && target != null && target.IsAlive())
		{
			endPos = target.transform.position;
		}
		else
		{
			// The arc keeps the target's last position if it has one. Clearing target makes later
			// frames keep that fixed endPos.
			if(target != null)
			{
				endPos = target.transform.position;
			}
			target = null;
			// The landing point is one unit below NavitaVerticalOffset, so the arc can reach the
			// impact height checked below.
			endPos.y = 
				Singleton<DefDataManager>.Instance.matchConstants.NavitaVerticalOffset - 1.0f;
		}

		// Progress is 0.2 × seconds × Speed, so Speed 1 reaches endPos after 5 seconds and Speed
		// 2.5 after 2.
		time += 0.2f * Time.deltaTime;
		float flightProgress = time * Speed;
		// Vector3.Lerp clamps, so once progress passes 1 the position stays at endPos.
		Vector3 newPos = Vector3.Lerp(startPos, endPos, flightProgress);
		// The sine peaks at lobHeight when progress is 0.5 and is 0 at both ends.
		changeInHeight = lobHeight * Mathf.Sin(Mathf.Clamp01(flightProgress) * Mathf.PI);
		newPos.y += changeInHeight;

		if (newPos != transform.position) 
		{
			// Skipped when the position does not change, since LookRotation needs a non-zero
			// direction.
			Quaternion rotation = Quaternion.LookRotation (newPos - transform.position);
			transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * 6.0f);
		}

		transform.position = newPos;

		if(transform.position.y <= 
		   Singleton<DefDataManager>.Instance.matchConstants.NavitaVerticalOffset && changeInHeight < 0)
		{
			HandleImpact();
		}
	}

	// Update is called once per frame
	private void Update()
	{
		switch (flyMode)
		{
			case FireMode.straight:
			{
				// A straight shot without a living target is returned to the pool with no impact
				// effects. Lob shots keep flying either way.
				if (target == null || target.IsDead())
				{
					ReturnToPool();
				}
				else
				{
					Straight();
				}
				break;
			}
			case FireMode.lob:
			{
				Lob();
				break;
			}
		}
	}

	/// <summary>
	/// Returns true for a placed pulsar's core. It also returns true on the EDC array layer when
	/// damage is positive, even if the array or its owner is not found. HandleImpact runs only
	/// after damage or healing is applied.
	/// </summary>
	private bool HandleEdcCollision(GameObject colGO)
	{
		if (colGO.layer == MatchLayers.pulsarCore)
		{
			Pulsar targetPulsar = null;
			
			// The pulsar object is two parents above the core collider. Other pulsars are looked
			// up by that object's name in the pulsar pool.
			if(colGO.transform.parent.parent.gameObject.Equals(Singleton<MatchManager>.Instance.PointZeroPulsar.gameObject))
			{
				//point zero pulsar is not in the pool, it is linked directly from the MatchManager
				targetPulsar = Singleton<MatchManager>.Instance.PointZeroPulsar;
			}
			else
			{
				PoolManager.PulsarPoolDictionary.TryGetValue(colGO.transform.parent.parent.name, out targetPulsar);
			}
			
			// Unknown or unplaced pulsars fall through, and the method returns false.
			if (targetPulsar != null && targetPulsar.placed)
			{
				if (damage > 0.0f)
				{
					targetPulsar.TakeDamage(damage);
				}
				else
				{
					// Negating damage turns it into a gain, e.g. damage -5 adds 5 hp. The heal
					// effect spawns even when the pulsar is not alive.
					if(targetPulsar.IsAlive())
					{
						targetPulsar.ModifyHp(-damage);
					}
					if (Singleton<MatchEffects>.Instance.healFx)
					{
						PoolManager.Pools["Particles"].Spawn(Singleton<MatchEffects>.Instance.healFx,
						                                    colGO.transform.position,
						                                    Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f)));
					}
				}
				HandleImpact();
				return true;
			}
		}
		else if (colGO.layer == MatchLayers.edcArray && damage > 0.0f)
		{

			if(colGO == null)
			{
				// nothing with an EdcArray - possibly destroyed by another projectile
				return true;
			}
			EdcArray edcArray = null;
			// Arrays are pooled under their parent object's name. Damage goes to the owning
			// pulsar, not to the array.
			PoolManager.EdcArrayPoolDictionary.TryGetValue(colGO.transform.parent.name, out edcArray);
			if(edcArray == null)
			{
				// EdcArray not found in the pool
				return true;
			}
			if(edcArray.pulsarOwner == null)
			{
				// EdcArray with no pulsarOwner
				return true;
			}
			edcArray.pulsarOwner.TakeDamage(damage);
			HandleImpact();
			return true;
		}

		return false;
	}

	private bool HandleNavitaCollision(GameObject colGO)
	{
		if (colGO.layer == MatchLayers.navita || colGO.layer == MatchLayers.portal)
		{
			if(target == null)
			{
				//faulty projectile behaviors can cause this function to be hit when no target exist.
				return false;
			}
			// A following shot only hits its own target. A non-following shot damages its assigned
			// target on contact with any Navita or portal.
			if (followEnemy && !target.gameObject.Equals(colGO))
			{
				return false;
			}
			target.TakeDamage(damage);
			HandleImpact();
			return true;
		}

		return false;
	}

	private IEnumerator OnTriggerEnter(Collider hitCol)
	{
		if (executed)
		{
			yield break;
		}

		// All hit handling runs before the first yield. The later yields only end the coroutine.
		GameObject colGO = hitCol.gameObject;
		bool hitResult = false;
		switch (targetMode)
		{
		case TargetMode.edc:
			hitResult = HandleEdcCollision(colGO);
			break;
		case TargetMode.navita:
			hitResult = HandleNavitaCollision(colGO);
			break;
		}

		if (!hitResult)
			yield break;
		if(gameObject.activeInHierarchy)
		{
			yield return null;
		}

		yield break;
	}

	// dispatcher called when projectile collides with something
	public void HandleImpact()
	{
		// Set first, so triggers arriving while impact effects run are ignored.
		executed = true;
		Vector3 spawnVector = transform.position;
		spawnVector.y += 2f;
		if (hitEffect != null)
		{
			PoolManager.Pools["HitEffects"].Spawn(hitEffect, spawnVector, UnityEngine.Quaternion.identity);
		}

		// Modifiers run in this order, each using this projectile's damage and position before it
		// is despawned.
		if (explosion.enabled)
			Explosion();
		if (slow.enabled)
			Slow();
		if (damageOverTime.enabled)
			DamageOverTime();
		
		if (impactSoundEffectString != null)
			MasterAudio.PlaySound3DAtVector3(impactSoundEffectString, transform.position);
		if (gameObject.activeInHierarchy)
		{
			PoolManager.Pools["Projectiles"].Despawn(gameObject);
		}
	}

	private void Explosion()
	{
		if (explosion.fx)
		{
			// Instantiated rather than pooled, given a random yaw and destroyed after 5 seconds.
			GameObject explosionGO = Instantiate(explosion.fx, transform.position, UnityEngine.Quaternion.identity) as GameObject;
			explosionGO.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0));
			Destroy(explosionGO, 5f);
		}

		// Area damage applies only to Navita-targeting shots. EDC shots only show the effect.
		if (targetMode == TargetMode.navita)
		{
			NavitaExplosion();
		}
	}

	private void NavitaExplosion()
	{
		// Enemy-mask colliders are matched to Navitas by name in the Navita pool. Other colliders
		// count only if they carry a NavitaPortal while the match is running.
		List<Collider> targets = new List<Collider>(Physics.OverlapSphere(transform.position, explosion.radius, MatchMasks.enemies));
		foreach (Collider target in targets)
		{
			if (PoolManager.NavitaPool.ContainsKey(target.name))
			{
				Navita navitaExplosionTarget = PoolManager.NavitaPool[target.name];
				float distance = Vector3.Distance(transform.position, target.transform.position);
				ExplosionDamage(distance, navitaExplosionTarget);
			}
			else
			{
				NavitaPortal portalExplosionTarget = target.GetComponent<NavitaPortal>();
				if (portalExplosionTarget != null && Singleton<Match>.Instance.matchRunning)
				{
					float distance = Vector3.Distance(transform.position, target.transform.position);
					ExplosionDamage(distance, portalExplosionTarget);
				}
			}
		}
	}

	private void ExplosionDamage(float distance, IDamageable target)
	{
		// Linear falloff, e.g. damage 100, radius 10 and distance 4 give 60. Mathf.Lerp clamps, so
		// 10 or more gives 0.
		float falloffDamage = Mathf.Lerp(damage, 0.0f, distance / explosion.radius);
		// Zero or negative damage never reaches TakeDamage here, so explosions do not heal.
		if (falloffDamage > 0.0f)
		{
			// Portals take less damage from explosion damage than Navitas do. Keeps portals alive a bit longer.
			if (target is NavitaPortal)
			{
				target.TakeDamage(falloffDamage * 0.5f);
			}
			else
			{
				target.TakeDamage(falloffDamage);

				// Data Collection: number of Navitas affected by recon abilities
				if (projectileType == ProjectileType.STRIKE_MISSILE)
				{
					Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NAVITA_AFFECTED_BY_RECON_ABILITIES, 1);
				}
			}

			// Data Collection: number of Navitas killed by recon abilities
			if (target is Navita && projectileType == ProjectileType.STRIKE_MISSILE && target.IsDead())
			{
				Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NAVITA_KILLED_BY_RECON_ABILITIES, 1);
			}
		}
	}

	private void Slow()
	{
		// Cloaker sloth
		if (!Mathf.Approximately(slow.factor, 0.0f))
		{
			HandleSloth();
		}
		// ARray stun
		else
		{
			ArAbilityStun();
		}
	}

	private void HandleSloth()
	{
		// Needs slow.fx and firingEdcArrayDef. Both buffs are -(factor + SlowPercent upgrade),
		// e.g. factor 0.3 with upgrade 0.1 gives -0.4, and they are activated within slow.radius.
		GameObject slowFx = Instantiate(slow.fx, transform.position, UnityEngine.Quaternion.identity) as GameObject;
		NavitaPassiveEffect navitaPassiveEffect = slowFx.GetComponentInChildren<NavitaPassiveEffect>();
		if (navitaPassiveEffect != null)
		{
			navitaPassiveEffect.CreateBuff(BuffType.MoveSpeed, -(slow.factor + firingEdcArrayDef.UpgradeAmount(EdcArrayUpgradeType.SlowPercent)), null);
			navitaPassiveEffect.CreateBuff(BuffType.AttackDelay, -(slow.factor + firingEdcArrayDef.UpgradeAmount(EdcArrayUpgradeType.SlowPercent)), null);
			navitaPassiveEffect.Activate(slow.radius);
		}

		// The effect object lives for slow.time plus the EffectDuration upgrade.
		Destroy(slowFx, slow.time + firingEdcArrayDef.UpgradeAmount(EdcArrayUpgradeType.EffectDuration));
	}

	private void ArAbilityStun()
	{
		List<Collider> targets = null;
		// Only area stuns are handled. A non-area setup logs an error and does nothing.
		if (slow.area)
		{
			targets = new List<Collider>(Physics.OverlapSphere(transform.position, slow.radius, MatchMasks.navita));
		}
		else
		{
			Debug.LogError("Projectile.ArAbilityStun, slow.area is false, but it must be true");
			return;
		}
		Collider target = null;
		for (int i = 0; i < targets.Count; i++)
		{
			target = targets[i];
			if (PoolManager.NavitaPool.ContainsKey(target.name))
			{
				Navita hit = PoolManager.NavitaPool[target.name];
				// Every Navita in radius takes full damage. The stun lasts slow.time jittered by
				// up to a second either way, e.g. time 3 gives 2 to 4 seconds.
				hit.TakeDamage(damage);
				if (Mathf.Approximately(slow.factor, 0.0f))
				{
					// Only Navitas not already stunned add to the affected stat.
					if (!hit.stunned)
					{
						Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NAVITA_AFFECTED_BY_RECON_ABILITIES, 1);
					}
					hit.Stun(slow.time + UnityEngine.Random.Range(-1f, 1f));
				}
			}
		}
	}

	private void DamageOverTime()
	{
		if (damageOverTime.fx)
		{
			GameObject damageOverTimeFx = Instantiate(damageOverTime.fx, transform.position, UnityEngine.Quaternion.identity) as GameObject;
			Destroy(damageOverTimeFx, damageOverTime.time);
		}

		// Without area, the list stays empty and only the effect object appears.
		List<Collider> targets = new List<Collider>();
		if (damageOverTime.area)
		{
			targets = new List<Collider>(UnityEngine.Physics.OverlapSphere(transform.position, damageOverTime.radius, MatchMasks.enemies));
		}
		foreach (Collider hitCol in targets)
		{
			if (PoolManager.NavitaPool.ContainsKey(hitCol.name))
			{
				Navita navitaDamageOverTimeTarget = PoolManager.NavitaPool[hitCol.name];
				// Navitas receive a duration of 3 seconds plus the EffectDuration upgrade, along
				// with this projectile's damage.
				navitaDamageOverTimeTarget.DamageOverTime(3f + firingEdcArrayDef.UpgradeAmount(EdcArrayUpgradeType.EffectDuration), damage);
			}
			else
			{
				NavitaPortal portalDamageOverTimeTarget = hitCol.GetComponent<NavitaPortal>();
				if (portalDamageOverTimeTarget != null && Singleton<Match>.Instance.matchRunning)
				{
					// Portals take it all at once, e.g. damage 10 and upgrade 2 give 30 + 1 = 31.
					float total = (damage * 3f) +
						firingEdcArrayDef.UpgradeAmount(EdcArrayUpgradeType.EffectDuration) * 0.5f;
					portalDamageOverTimeTarget.TakeDamage(total);
				}
			}
		}
	}

	private void OnDespawn()
	{
		// Drops the target reference and restores followEnemy from the copy taken at spawn.
		target = null;
		followEnemy = cacheFollowEnemy;
	}
}
