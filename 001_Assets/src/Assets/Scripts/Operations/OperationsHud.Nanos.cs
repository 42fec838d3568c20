using UnityEngine;

public partial class OperationsHud
{
    void HighlightNanos()
    {
        if (tutorialPointer != null || !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_NANOS_HIGHLIGHT))
            return;
        Singleton<PlayerDataManager>.Instance.ClearFlag(FlagType.SHOW_NANOS_HIGHLIGHT);
        tutorialPointer = nanosSprite.transform.InstantiateAsChild(Resources.Load("TutorialPointer") as GameObject).GetComponentInChildren<TutorialPointer>();
        tutorialPointer.SetToSprite(nanosSprite);
    }
}
