/// <summary>
/// Minimal GUI data: only the Resources path of the prefab that GuiBase.Create loads.
/// </summary>
public class GuiDataBase : IGuiData
{
    public string prefabName { get; set; }
}
