/*
 * An EdcArray variant with a minimum range: enemies closer than minRange are dropped from the
 * sphere-cast results, and a second ring indicator shows that inner range. LocateObjects has to
 * run before Reset, because it sets the base minimum range and finds the indicator that Reset
 * scales and SetRangeIndicatorVisibility toggles.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackflyEdcArray : EdcArray
{
	public EdcArrayRangeIndicator2 minRangeIndicator;

	public override float minRange
	{
		// The effective minimum range is the base value plus any MinRadius upgrade from the
		// definition; the setter changes only the base.
		get { return baseMinRange + mEdcArrayDef.UpgradeAmount(EdcArrayUpgradeType.MinRadius); }
		set { baseMinRange = value; }
	}

	public override void LocateObjects()
	{
		base.LocateObjects();
		baseMinRange = DefEdcArray.BLACKFLY_BASE_MIN_RANGE;
		minRangeIndicator = GetComponentInChildren<EdcArrayRangeIndicator2>();
		Vector3 indicatorPosition = minRangeIndicator.gameObject.transform.localPosition;
		indicatorPosition.y = Singleton<DefDataManager>.Instance.matchConstants.NavitaVerticalOffset - Singleton<DefDataManager>.Instance.matchConstants.PulsarVerticalOffset;
		minRangeIndicator.gameObject.transform.localPosition = indicatorPosition;
	}

	public override void Reset()
	{
		base.Reset();
		Vector3 origBounds = minRangeIndicator.GetComponent<Renderer>().bounds.size;
		Vector3 deltaScale = minRangeIndicator.transform.localScale * 1.081f;
		// Scales the ring so its size matches a diameter of 2 * minRange. For example, with
		// minRange 5, bounds x of 2 and local scale 1, the x scale becomes 10 * 1.081 / 2 = 5.405.
		deltaScale.z = minRange * 2 * deltaScale.z / origBounds.z;
		deltaScale.x = minRange * 2 * deltaScale.x / origBounds.x;
		minRangeIndicator.transform.localScale = deltaScale;
	}

	public override void SetRangeIndicatorVisibility(bool visible)
	{
		base.SetRangeIndicatorVisibility(visible);
		minRangeIndicator.gameObject.SetActive(visible);
	}

	public override List<Collider> TargetSphereCast()
	{
		List<Collider> potentialEnemyTargets = new List<Collider>(Physics.OverlapSphere(transform.position, range1, MatchMasks.enemies));
		// Distance is measured between transform centres, so an enemy exactly at minRange is kept
		// and only enemies strictly closer are removed.
		potentialEnemyTargets.RemoveAll(x => Vector3.Distance(x.transform.position, transform.position) < minRange);
		return potentialEnemyTargets;
	}
}
