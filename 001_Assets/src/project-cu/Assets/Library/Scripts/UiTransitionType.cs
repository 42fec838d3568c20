public enum UiTransitionType
{
    UseDefault, None, SlideRightToLeft, SlideLeftToRight, Grow
}
