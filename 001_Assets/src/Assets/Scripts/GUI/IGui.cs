using UnityEngine;

public interface IGui
{
    GameObject gameObject { get; }
    Transform transform { get; }
    void SetData(IGuiData data);
}
