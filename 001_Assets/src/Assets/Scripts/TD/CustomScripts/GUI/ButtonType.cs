public enum ButtonType
{
}
