/*
 * Caches Unity layer indices looked up by name so other code can compare against them without
 * string lookups. Initialize must run before any field is read; until then every field is 0, the
 * index of the Default layer. A name missing from the project's layer settings leaves -1 in its
 * field.
 */
using UnityEngine;

public static class MatchLayers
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
    public static int ngui;
    public static int pulsarVision;
    public static int mission;
    public static int match;
    public static int twoDGui;

    /// <summary>
    /// Each field takes the index NameToLayer returns, -1 when the name is not defined.
    /// </summary>
    public static void Initialize()
    {
        defaultLayer = LayerMask.NameToLayer("Default");
        transparentFX = LayerMask.NameToLayer("TransparentFX");
        map = LayerMask.NameToLayer("Map");
        navita = LayerMask.NameToLayer("Navita");
        grid = LayerMask.NameToLayer("Grid");
        edcArray = LayerMask.NameToLayer("EdcArray");
        world = LayerMask.NameToLayer("WorldLimit");
        pulsar = LayerMask.NameToLayer("Pulsar");
        pulsarCore = LayerMask.NameToLayer("PulsarCore");
        portal = LayerMask.NameToLayer("Portal");
        ngui = LayerMask.NameToLayer("NGUI");
        pulsarVision = LayerMask.NameToLayer("PulsarVision");
        mission = LayerMask.NameToLayer("Mission");
        match = LayerMask.NameToLayer("Match");
        twoDGui = LayerMask.NameToLayer("2DGUI");
    }
}
