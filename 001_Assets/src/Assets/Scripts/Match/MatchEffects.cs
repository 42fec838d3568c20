using UnityEngine;

/// <summary>
/// Holds prefabs and materials assigned on the scene object, plus shared constants.
/// </summary>
public class MatchEffects : Singleton<MatchEffects>
{
    // these shouldn't be in "MatchEffects". People unfortunately just made a place that didn't exist yet and put stuff there
    public const int INFINITY = 99999;
    /// <summary>
    /// This point is 300 units below the origin on Y.
    /// </summary>
    public Vector3 outOfView = new Vector3(0.0f, -300.0f, 0.0f);

    public GameObject pulsarPrefab;
    public Material gridFreeMat, gridFullMat;
    public GameObject buildFx, upgradeFx, healFx, navitaHealFx, blinkFx, proliferateFx, targetableCrosshair, edcArraySalvageFx, laserExplosionFx;
    public Material navitaMaterial, navitaDeathMaterial, visionRadiusSharedMaterial, pulsarInnerRingSharedMaterial;
}
