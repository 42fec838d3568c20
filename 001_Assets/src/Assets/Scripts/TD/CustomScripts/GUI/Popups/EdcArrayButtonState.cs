public enum EdcArrayButtonState
{
    Active, Unselected, Disabled, Selected
}
