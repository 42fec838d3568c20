/*
 * Serializable settings for when a triggered wave starts: after Delta seconds for Time, or when
 * the conditional actor's health percent compares true against Delta.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveTrigger
{
	public WaveTrigger()
	{
		TriggerType = WaveTriggerType.None;
		ObjectType = WaveTriggerObjectType.Portal;
		ConditionalObject = null;
		OperatorType = Operator.LessThan;
		Delta = 100;
	}

	public WaveTriggerType TriggerType;
	public WaveTriggerObjectType ObjectType;
	public MatchActor ConditionalObject;
	public Operator OperatorType;
	public float Delta;
}
