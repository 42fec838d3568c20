/*
 * Manages the AR tracking session from start to stop: StartMetaio spawns the tracker and SDK
 * prefabs, Awake wires up the SDK's camera, tracker and ready callback, and StopMetaio stops the
 * camera, deletes the SDK and destroys both objects. Once the SDK reports ready, calibration is
 * allowed after a delay. Calibrated notifies registered handlers, and ClearCalibration resets the
 * tracker's flags. Each static entry point first checks HasPrivateInstance, so these calls do
 * nothing while no session is running.
 */
using UnityEngine;
using System;

public class MetaioManager : Singleton<MetaioManager>
{   
    /// <summary>
    /// Counts StartMetaio calls made while no instance was reported, including calls where an
    /// existing MetaioManager object stopped anything from being spawned.
    /// </summary>
    public static int NumberOfTimesStarted = 0;
    public static int NumberOfTimesCalibrated = 0;

    private static bool FORCE_DESTROY_METAIO_AFTER_USE = true;
    
    public metaioSDK sdk;
    public metaioDeviceCamera deviceCamera;
    public metaioCamera metaioCamera;
    public metaioTracker origin;
    public metaioCallback callback;
    private AudioListener listener;

    private event Action OnReady;
    
    private event Action OnCalibrate;

    public static void RegisterCalibrateHandler(Action method)
    {
        if (HasPrivateInstance()) Instance.OnCalibrate += method;
    }

    public static void UnregisterCalibrateHandler(Action method)
    {
        if (HasPrivateInstance()) Instance.OnCalibrate -= method;
    }

    public override void Awake()
    {
        base.Awake();
        sdk = GetComponent<metaioSDK>();
        deviceCamera = sdk.GetComponentInChildren<metaioDeviceCamera>();
        metaioCamera = sdk.GetComponentInChildren<metaioCamera>();
        listener = metaioCamera.GetComponent<AudioListener>();
        origin = FindObjectOfType<metaioTracker>();
        callback = sdk.GetComponentInChildren<metaioCallback>();
        // This plain assignment replaces any handler already set on the callback, so only
        // handleSDKReady receives the ready signal.
        callback.OnSDKReady = handleSDKReady;
    }
    
    public void SetOriginLLA(Vector2 lla)
    {
        origin.geoLocation = lla;
    }

    /// <summary>
    /// Called when the AR feature should be started
    /// </summary>
    public static void StartMetaio()
    {
        if (FORCE_DESTROY_METAIO_AFTER_USE && !HasPrivateInstance())
        {
            NumberOfTimesStarted++;

            // Keeps a second pair of prefabs from being spawned when a manager object exists but
            // HasPrivateInstance does not report it.
            if (FindObjectOfType<MetaioManager>() == null)
            {
                Instantiate(Resources.Load("metaioOrientationTracker") as GameObject);
                Instantiate(Resources.Load("metaioSDK") as GameObject);
                Instance.CallActionDelayed(Instance.setClips, 0.5f);
            }
        }
    }

    private void setClips()
    {        
        metaioCamera.GetComponent<Camera>().nearClipPlane = 1f;
        metaioCamera.GetComponent<Camera>().farClipPlane = GameManager.AR_CULL_RANGE;
    }

    public static void Calibrated()
    {
        if (HasPrivateInstance())
        {
            ++NumberOfTimesCalibrated;

            if (Instance.OnCalibrate != null) Instance.OnCalibrate();
        }
    }
    
    public static void ClearCalibration()
    {
        if (HasPrivateInstance())
        {   
            Instance.origin.isCalibrated = false;
            Instance.origin.IsGoodTimeToCalibrate = false;
        }
    }
    
    public static void AllowCalibration()
    {
        if (HasPrivateInstance()) Instance.origin.IsGoodTimeToCalibrate = true;
    }      

    public static void StopMetaio()
    {        
        if (HasPrivateInstance())
        {
            if (FORCE_DESTROY_METAIO_AFTER_USE)
            {
                // The camera is stopped before the SDK is deleted, and the tracker is destroyed
                // explicitly along with the manager's own object.
                metaio.MetaioSDKUnity.stopCamera();
                metaio.MetaioSDKUnity.deleteMetaioSDKUnity();          
                Destroy(Instance.origin.gameObject);
                Destroy(Instance.gameObject);
            }
        }
    }

    void handleSDKReady()
    {
        if (OnReady != null) OnReady();
        // Calibration is allowed only after this delay, when AllowCalibration sets
        // IsGoodTimeToCalibrate on the tracker.
        this.CallActionDelayed(AllowCalibration, 1.0f);
    }
}
