/*
 * Bit masks for the same named layers as MatchLayers, suited to physics queries and camera culling
 * masks, plus a combined enemies mask. Initialize must run before use, since every mask is 0 until
 * then and so matches no layer.
 */
using UnityEngine;

public static class MatchMasks
{
    public static int defaultLayer;
    public static int transparentFX;
    public static int map;
    public static int grid;
    public static int edcArray;
    public static int world; //WorldLimit
    public static int navita;
    public static int pulsar;
    public static int pulsarCore;
    public static int portal;
    public static int enemies;
    public static int ngui;
    public static int pulsarVision;
    public static int mission;
    public static int match;
    public static int twoDGui;

    public static void Initialize()
    {
        // A missing layer name returns -1, and C# masks the shift count to 5 bits, so 1 << -1
        // gives int.MinValue.
        defaultLayer = 1 << LayerMask.NameToLayer("Default");
        transparentFX = 1 << LayerMask.NameToLayer("TransparentFX");
        map = 1 << LayerMask.NameToLayer("Map");
        grid = 1 << LayerMask.NameToLayer("Grid");
        edcArray = 1 << LayerMask.NameToLayer("EdcArray");
        world = 1 << LayerMask.NameToLayer("WorldLimit");
        navita = 1 << LayerMask.NameToLayer("Navita");
        pulsar = 1 << LayerMask.NameToLayer("Pulsar");
        pulsarCore = 1 << LayerMask.NameToLayer("PulsarCore");
        portal = 1 << LayerMask.NameToLayer("Portal");
        // Must come after navita and portal are assigned; if Navita were layer 9 and Portal layer
        // 12, the result is 0x200 | 0x1000 = 0x1200.
        enemies = navita | portal;
        ngui = 1 << LayerMask.NameToLayer("NGUI");
        pulsarVision = 1 << LayerMask.NameToLayer("PulsarVision");
        mission = 1 << LayerMask.NameToLayer("Mission");
        match = 1 << LayerMask.NameToLayer("Match");
        twoDGui = 1 << LayerMask.NameToLayer("2DGUI");
    }
}
