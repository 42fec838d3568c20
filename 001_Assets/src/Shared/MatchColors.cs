/*
 * Shared match palette, built from 0-255 channels through Helpers.Color255 or from Unity's
 * built-in colors, plus text markup strings. The fields are static but not readonly, so a change
 * made anywhere affects every later reader.
 */
using UnityEngine;

public static class MatchColors
{
    public static Color ClandestineCyan = Helpers.Color255(110, 250, 237, 255);
    public static Color ClandestineCyanClear = Helpers.Color255(110, 250, 237, 0);
    public static Color ClandestineYellow = Helpers.Color255(255, 227, 0, 255);
    /// <summary>
    /// Alpha 45 of 255 leaves roughly 18% opacity.
    /// </summary>
    public static Color ClandestineCyanUnpurchasedUpgrade = Helpers.Color255(110, 250, 237, 45);

    public static Color GridSlotSelected = Helpers.Color255(0, 255, 240, 255);
    public static Color GridSlotInnerSelected = Helpers.Color255(225, 225, 225, 225);

    public static Color GridSlotHighlight = Helpers.Color255(35, 100, 35, 255);
    public static Color GridSlotInnerHighlight = Helpers.Color255(0, 255, 0, 255);

    public static Color SelectMatchButtonCompleted = Color.white;
    public static Color SelectMatchButtonNotCompleted = Helpers.Color255(105, 216, 115, 255);

    //3d world bar colors
    public static Color ReceiveAELabel = new Color(0.0f, 1.0f, 1.0f, 0.6f);
    public static Color DamageLabel = Color.red;
    public static Color HealLabel = Color.green;

    //pulsar action colors
    public static Color GridFree = Color.green * 0.5f;
    public static Color GridBlocked = Color.red * 0.5f;

    //pulsar pulse (territory) colors
    public static Color PulsarOuterRingSelected = Color.green;
    public static Color PulsarOuterRingPlaceable = Color.green;
    public static Color PulsarOuterRingBlocked = Color.red;
    public static Color PulsarOuterRingPowered = new Color(0.231f, 0.486f, 0.521f);
    public static Color PulsarOuterRingNotPowered = new Color(0.1f, 0.1f, 0.05f);
    public static Color PulsarOuterRing = Color.white;
    public static Color PulsarInnerRing = Color.clear;
    public static Color PulsarGlowPowered = Color.cyan;
    public static Color PulsarGlowNotPowered = Color.red;
    public static Color PulsarGlowDeactive = Color.black;

    //healthbar colors
    public static Color HealthbarForeground = Color.green;
    public static Color HealthbarBackground = Color.red;

    //armormbar colors
    public static Color ArmorbarForeground = Color.cyan;
    public static Color ArmorbarBackground = Color.black;

    //buildbar colors
    public static Color BuildbarForeground = Color.yellow;
    public static Color BuildbarBackground = Color.black;

    //Portal ShotRing
    public static Color ShotCharging = Color.red;
    public static Color ReadyToFire = Color.green;

    //rank colors
    public static Color[] Rank = { Color.clear, Color.white, Color.cyan, Color.yellow, Color.green, Color.red * Color.yellow }; //None, Baby, Tween, Refined, Corrosive, Terminal

    //navita colors
    public static Color[] Navita = { Color.clear, Color.red, Color.red + Color.blue, Color.green, new Color(1.0f, 0.3529412f, 0.0f), Color.grey, Color.yellow, Color.cyan };

    //arrayLoadout
    public static Color ArrayLoadoutOffensive = Helpers.Color255(41, 10, 7, 255);
    public static Color ArrayLoadoutDefensive = Helpers.Color255(6, 24, 0, 255);

    //text colors
    public static string yellowTextStart = "^Cffe300ff";
    public static string yellowTextEnd = "^cffff";
}
