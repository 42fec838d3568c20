public enum RepairButtonState
{
    Active, Disabled
}
