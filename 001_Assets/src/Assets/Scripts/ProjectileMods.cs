/*
 * Serializable settings for a projectile's optional explosion, slow and damage-over-time effects;
 * when enabled is set, HandleImpact runs that effect.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Explosion
{
	public bool enabled;
	public GameObject fx;
	public float radius;
	public float factor;
}

[System.Serializable]
public class Slow
{
	public bool enabled;
	public GameObject fx;
	public bool area;
	public float radius;
	public float time;
	public float factor;
}

[System.Serializable]
public class DamageOverTime
{
	public bool enabled;
	public GameObject fx;
	public bool area;
	public float radius;
	public float time;
	public float factor;
}
