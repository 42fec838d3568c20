/*
 * Holds the offsets, buff checks and small queries shared by the rest of the partial Navita class.
 * CurrentSpeed multiplies moveSpeed by slowFactor and the match speed-up modifier, so moveSpeed 4
 * with a modifier of 2 gives 8.
 */
using UnityEngine;

public partial class Navita
{
    private float slowFactor = 1;
    private float DAMAGE_OVER_TIME_CHECK_INTERVAL = 0.25f;
    private float mRadius = 6;
    private Vector3 mLastPos = Vector3.zero;
    private Vector3 mAngleVector3 = Vector3.zero;
    private Vector3 mTorusKnot = Vector3.zero;
    private Vector3 mNewPos = Vector3.zero;
    private float xOffset = 5;
    private float yOffset = 25;

    public DefNavita navitaDef { get; private set; }
    public DefNavitaRank rankDef { get; private set; }    
    /// <summary>
    /// A buff slot counts as present only when its type in the rank data is not BuffType.NULL.
    /// </summary>
    public bool hasBuff1 { get { return rankDef.buffType1 != (int)BuffType.NULL; } }
    public bool hasBuff2 { get { return rankDef.buffType2 != (int)BuffType.NULL; } }

    public float CurrentSpeed()
    {
        return moveSpeed * slowFactor * Singleton<Match>.Instance.spedUpModifier;
    }

    public override bool IsVisible()
    {
        return IsAlive() && (mVisible || Singleton<Match>.Instance.showInvisibleNavita);
    }

    public override bool CanBeTargeted()
    {
        return mInPulsarRadius;
    }
}
