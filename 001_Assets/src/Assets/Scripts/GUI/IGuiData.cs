public interface IGuiData
{
    string prefabName { get; }
}
