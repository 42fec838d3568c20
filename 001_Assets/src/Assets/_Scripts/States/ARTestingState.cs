using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// dev state for running ar experiments, is unique state so it can easily juggle metaio state
/// </summary>
public class ARTestingState : IState
{
    private StateMachine runner;
    private List<GameObject> testObjects = new List<GameObject>();

    public void Enter(StateMachine runner)
    {
        Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive(false);
        Singleton<LocationService>.Instance.cameraWorldPosition = Vector3.zero;
        MetaioManager.StartMetaio();
        MetaioManager.ClearCalibration();
        MetaioManager.RegisterCalibrateHandler(startScene);
        Singleton<MetaioManager>.Instance.origin.isRelativePositioning = false;
        enableCameras();
        // Spheres sit 5 units behind, right and left of the camera, so turning is needed to see
        // them all.
        testObjects.Add(CreateSphere(Vector3.forward * -5f, Color.green));
        testObjects.Add(CreateSphere(Vector3.right * 5f, Color.blue));
        testObjects.Add(CreateSphere(Vector3.right * -5f, Color.yellow));
        GameObject movingSphere = CreateSphere(Vector3.forward * 5f, Color.red);
        PingPongMover mover = movingSphere.AddComponent<PingPongMover>();
        mover.offset = Vector3.up * 5f;
        // AddComponent on an active object has already run any OnEnable on the mover; toggling
        // runs it again now that offset is set.
        movingSphere.SetActive(false);
        movingSphere.SetActive(true);
        testObjects.Add(movingSphere);
    }

    private static GameObject CreateSphere(Vector3 offset, Color color)
    {
        GameObject sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphere.transform.position = Camera.main.transform.position + offset;
        sphere.transform.GetComponent<Renderer>().material.color = color;
        return sphere;
    }

    bool handleCancelDrag()
    {
        //say true so we can't drag this away
        return true;
    }

    void startScene()
    {
    }

    void enableCameras()
    {
        SetCameras(true);
    }

    void SetCameras(bool arEnabled)
    {
        // Unlike the narrative state, this assumes the Metaio instance exists.
        Singleton<MetaioManager>.Instance.metaioCamera.GetComponent<Camera>().tag = arEnabled ? "MainCamera" : "NULL";
        GameStateMachine.Instance.mainCamera.tag = !arEnabled ? "MainCamera" : "NULL";
        GameStateMachine.Instance.mainCamera.gameObject.SetActive(!arEnabled);
    }

    /// <summary>
    /// breakdown for home state
    /// </summary>
    public void Exit()
    {
        // remove previously added spheres
        if (testObjects.Count > 0)
        {
            foreach (var testObject in testObjects)
            {
                Object.Destroy(testObject);
            }
            // Cleared so a later entry starts with an empty list.
            testObjects.Clear();
        }

        // necessary to avoid metaio rendering debug on the ar camera
        MetaioManager.UnregisterCalibrateHandler(startScene);
        MetaioManager.StopMetaio();

        SetCameras(false);
        Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive(true);
    }

    /// <summary>
    /// if our action states the state has finished, we return a jump to the next state or a change in display mode
    /// </summary>
    /// <returns>choose next dog state</returns>
    public int Update(float delta)
    {
        // Never leaves on its own; another state change must end it.
        return GameStateType.None;
    }
}
