/*
 * Popup data for the "PopupGameOver" prefab. The constructor sets only the win flag; the nano
 * breakdown, texts, match definition and first-completion flag must be filled in by the caller.
 */
using UnityEngine;

public class PopupDataGameOver : PopupDataBase
{
    public bool playerWon;
    public int navitaKillNanos;
    public int matchCompletionNanos;
    public int totalMatchNanos;
    public int difficultyBonusNanos;
    public int curNanos;
    public int arAffectedNanos;
    public string resultText;
    public string navitaKilledText;
    public string completionTimeText;
    public bool firstCompletion;
    public DefMatch matchDef;
    /// <summary>
    /// Defaults to 1 so an unset value leaves the difficulty unscaled.
    /// </summary>
    public float difficultyMultiplier = 1f;

    public PopupDataGameOver(bool playerWon)
    {
        this.playerWon = playerWon;
        this.prefabName = "PopupGameOver";

    }
}
