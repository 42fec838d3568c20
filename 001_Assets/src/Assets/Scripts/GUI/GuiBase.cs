/*
 * Base for UI elements. Awake finds the tk2dCamera on the object tagged "MainUiCamera", and
 * SetFollowPosition and CenterOnScreen use that camera. Create loads a prefab named by
 * data.prefabName from Resources, instantiates it, gets the requested component, passes the data
 * to SetData and returns the component. Subclasses override SetData and OnDestroy.
 */
using System;
using UnityEngine;

public class GuiBase : MonoBehaviour, IGui
{
    protected tk2dCamera mCamera;

    public tk2dCamera UICamera
    {
        get { return mCamera; }
    }

    protected virtual void Awake()
    {
        LocateObjects();
    }

    protected virtual void LocateObjects()
    {
        GameObject uiCamera = GameObject.FindWithTag("MainUiCamera");
        mCamera = uiCamera != null ? uiCamera.GetComponent<tk2dCamera>() : null;
        if (mCamera == null)
        {
            Debug.LogError ("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
        }
    }

    /// <summary>
    /// The prefab must lie in a Resources folder and carry a component of controlType. Instantiate
    /// runs Awake on an active prefab, so mCamera is already set when SetData runs.
    /// </summary>
    public static IGui Create(Type controlType, IGuiData data)
    {
        GameObject original = Resources.Load(data.prefabName) as GameObject;
        GameObject uiElement = UnityEngine.Object.Instantiate(original) as GameObject;

        IGui control = (IGui)uiElement.GetComponent(controlType);

        control.SetData(data);

        return control;
    }

    public static T Create<T>(IGuiData data) where T : GuiBase
    {
        GameObject original = Resources.Load(data.prefabName) as GameObject;
        GameObject uiElement = UnityEngine.Object.Instantiate(original) as GameObject;

        T control = uiElement.GetComponent<T>();

        control.SetData(data);

        return control;
    }

    public virtual void SetData(IGuiData data)
    {

    }

    /// <summary>
    /// Uses this element's UI camera to move guiElement.
    /// </summary>
    public void SetFollowPosition(GuiBase guiElement, Vector3 worldPosition)
    {
        SetFollowPosition(mCamera, guiElement.transform, worldPosition);
    }

    /// <summary>
    /// Maps the world point through Camera.main to a viewport point, then through the UI camera
    /// back to world space, so the target sits over the same screen spot.
    /// </summary>
    public static void SetFollowPosition(tk2dCamera cam, Transform target, Vector3 worldPosition)
    {
        Vector3 viewportPoint = ScreenHelper.WorldToNormalizedViewportPoint(Camera.main, worldPosition);
        target.position = cam.ScreenCamera.ViewportToWorldPoint(viewportPoint);
    }

    public static void SetFollowPosition(tk2dCamera cam, Transform target, Vector3 worldPosition, Vector3 screenOffset)
    {
        Vector3 viewportPoint = ScreenHelper.WorldToNormalizedViewportPoint(Camera.main, worldPosition);
        target.position = cam.ScreenCamera.ViewportToWorldPoint(viewportPoint);
        // The offset is added in local space after the projected position is set.
        target.localPosition += screenOffset;
    }

    public void CenterOnScreen()
    {
        // Fixed z of -2, unlike the dialogs, which keep their current z.
        this.transform.position = new Vector3(mCamera.ScreenExtents.width/2f, mCamera.ScreenExtents.height/2f, -2f);
    }

    protected virtual void OnDestroy()
    {

    }

    public void Enable()
    {
        SetActive(true);
    }

    public void Disable()
    {
        SetActive(false);
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }

    #region IGUi implementation
	/// <summary>
	/// Explicit implementations expose the component's own gameObject and transform through IGui.
	/// </summary>
	GameObject IGui.gameObject { get { return gameObject; } }
	Transform IGui.transform { get { return transform; } }
	#endregion
}
