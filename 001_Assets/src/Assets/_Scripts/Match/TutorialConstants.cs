public class TutorialConstants
{
    public const int TUTORIAL_NONE = 0;
    public const int TUTORIAL_BUILD_ARRAY = 1;
    public const int TUTORIAL_POINT_ZERO_DAMAGE = 2;
    public const int TUTORIAL_BUILD_PULASR = 3;
    public const int TUTORIAL_REPAIR_PULSAR = 4;
    public const int TUTORIAL_SALVAGE_PULSAR = 5;
    public const int TUTORIAL_FOCUS_PORTAL = 6;
    public const int TUTORIAL_FIX_BROKEN_CHAIN = 7;
    public const int TUTORIAL_ENTER_AR = 8;
    public const int TUTORIAL_USE_AR_ABILITY = 9;
    public const int TUTORIAL_PULSAR_BUTTON = 10;
}
