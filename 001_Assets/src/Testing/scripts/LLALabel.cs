/*
 * Debug overlay for location data. Awake creates three sphere markers, all hidden: match origin,
 * game origin and camera look-at. Each Update shows or hides them according to
 * LocationService.showLLALabel. While shown, every 0.25 s it moves the markers to positions
 * derived from LLA coordinates relative to originLLA. It also rebuilds a text report of origin,
 * device and raw LLA, plus compass readings when a MetaioManager exists. A change in device
 * location flashes the text colour through a coroutine.
 */
using UnityEngine;
using System.Collections;

public class LLALabel : MonoBehaviour
{
    tk2dTextMesh textMesh;
    Color displayColor = Color.white;
    string displayText = string.Empty;
    float updateInterval = 0.25f;
    float mTimeLeft = 0.0f;
    Transform MatchOrigin;
    Transform GameOrigin;
    Transform CameraLookingAtMarker;

    Vector3 lastLocation = Vector3.zero;

    void Awake()
    {
        // The text mesh comes from a child object and may be missing; the Update write is guarded
        // for that case.
        textMesh = GetComponentInChildren<tk2dTextMesh>();
        displayText = "Waiting for LocationService...";

        MatchOrigin = CreateMarker("MatchOriginMarker", Color.yellow);
        GameOrigin = CreateMarker("GameOriginMarker", Color.magenta);
        CameraLookingAtMarker = CreateMarker("CameraLookingAtMarker", Color.green);

        MatchOrigin.GetComponent<Renderer>().enabled = false;
        GameOrigin.GetComponent<Renderer>().enabled = false;
        CameraLookingAtMarker.GetComponent<Renderer>().enabled = false;
    }

    static Transform CreateMarker(string name, Color color)
    {
        var marker = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        marker.name = name;
        // Every marker uses the UnlitAlpha material from Resources, tinted with its own colour,
        // and is scaled to 5 units.
        marker.GetComponent<Renderer>().material = Resources.Load("UnlitAlpha") as Material;
        marker.GetComponent<Renderer>().material.color = color;
        marker.transform.localScale = Vector3.one * 5;
        return marker.transform;
    }

    void OnGUI()
    {
    }

    void Update()
    {
        // Marker visibility follows the flag every frame, before the early return, so turning the
        // flag off hides the markers at once.
        MatchOrigin.GetComponent<Renderer>().enabled = Singleton<LocationService>.Instance.showLLALabel;
        GameOrigin.GetComponent<Renderer>().enabled = Singleton<LocationService>.Instance.showLLALabel;
        CameraLookingAtMarker.GetComponent<Renderer>().enabled = Singleton<LocationService>.Instance.showLLALabel;

        if (!Singleton<LocationService>.Instance.showLLALabel)
            return;

        mTimeLeft -= Time.deltaTime;

        // Interval ended - update GUI text and start new interval
        if(mTimeLeft <= 0.0f)
        {
            var deviceLLa = Singleton<LocationService>.Instance.deviceLLA;
            var rawDeviceLLA = Singleton<LocationService>.Instance.rawDeviceLLA;
            var cameraLLA = LocationService.GetCameraLLA(Camera.main);
            var lookingAtLLA = LocationService.GetCameraLookingAtLLA(Camera.main);

            // Update game origin marker
            var gameOriginWorldPos = TranslationHelpers.RelativeWorldPosition(Singleton<LocationService>.Instance.originLLA, Singleton<LocationService>.Instance.gameOriginLLA);
            // The game origin marker is held at a height of 50. The other two markers keep the
            // height RelativeWorldPosition returns.
            gameOriginWorldPos.y = 50;
            GameOrigin.position = gameOriginWorldPos;

            MatchOrigin.position = TranslationHelpers.RelativeWorldPosition(Singleton<LocationService>.Instance.originLLA, Singleton<LocationService>.Instance.matchOriginLLA);

            // Update camera looking at marker
            var lookingAtWorldPos = TranslationHelpers.RelativeWorldPosition(Singleton<LocationService>.Instance.originLLA, lookingAtLLA);
            CameraLookingAtMarker.position = lookingAtWorldPos;

            string gpsReport;
            gpsReport = string.Format("Origin LLA: {0}, {1}, {2}\n" +
                                      "Device LLA: {3}, {4}, {5}\n" +
                                      "Raw LLA: {6}, {7}, {8}\n" +
                                      "Service is {9}.",
                                      Singleton<LocationService>.Instance.originLLA.x, Singleton<LocationService>.Instance.originLLA.y, Singleton<LocationService>.Instance.originLLA.z,
                                      deviceLLa.x, deviceLLa.y, deviceLLa.z,
                                      rawDeviceLLA.x, rawDeviceLLA.y, rawDeviceLLA.z,
                                      Singleton<LocationService>.Instance.isRunning ? "running" : "stopped");

            // This fallback text stands when no MetaioManager instance exists.
            string compassReport = "Metaio not initialized.";
            if (Singleton<MetaioManager>.HasPrivateInstance())
            {
                compassReport = string.Format("Device is facing: {0}\n" +
                                              "North->SlerpedNorth: {1}\n" +
                                              "Metaio->Dummy: {2}\n" +
                                              "Forward->Metaio: {3}",
                    GetCompassHeading(Vector3.forward),
                    Vector3.Angle(Singleton<LocationService>.Instance.northReference.forward, Singleton<LocationService>.Instance.slerpedNorthReference.forward),
                    Vector3.Angle(Singleton<MetaioManager>.Instance.origin.dummyRotation.forward, MathHelpers.ForwardClampY(Singleton<MetaioManager>.Instance.origin.dummyRotation.forward)),
                    Vector3.Angle(Vector3.forward, MathHelpers.ForwardClampY(Singleton<MetaioManager>.Instance.metaioCamera.transform.forward)));
            }

            displayText = gpsReport + "\n\n" + compassReport;

            // lastLocation starts at zero, so the first report flashes unless the device LLA is
            // exactly zero. After that, only a changed location flashes.
            if (lastLocation != deviceLLa)
            {
                StopAllCoroutines(); // Interrupt any existing color flashes
                StartCoroutine(colorFlash(Color.green, 1.0f));
                lastLocation = deviceLLa;
            }

            mTimeLeft = updateInterval;
        }

        // Text and colour are pushed every visible frame, not just at interval ends, so the colour
        // flash animates smoothly.
        if(textMesh != null)
        {
            textMesh.text = displayText;
            textMesh.color = displayColor;
        }
    }

    IEnumerator colorFlash(Color color, float duration)
    {
        float timeLeft = duration;
        var origColor = displayColor;
        while(timeLeft > 0.0f)
        {
            // t runs from 1 down to 0, so the text starts at the flash colour and fades back.
            // Halfway through a 1 s flash, it is an even mix of the two colours.
            displayColor = Color.Lerp(origColor, color, timeLeft / duration);
            timeLeft -= Time.deltaTime;
            yield return null;
        }
        displayColor = origColor;
    }

    static string GetCompassHeading(Vector3 forward)
    {
        // The signed angle from north is wrapped into 0–360. For example, -90 becomes 270, which
        // reports as West.
        float angle = MathHelpers.SignedAngle(Singleton<LocationService>.Instance.northReference.forward, forward) % 360;
        if (angle < 0)
            angle += 360;
        // With a tolerance of 22.5, each heading covers a 45° window. Cardinal directions are
        // tested first, so the shared edge at 67.5 reports East rather than North-East.
        float tol = 22.5f;

        if (angle <= (0 + tol) || angle >= (360 - tol))
        {
            return "North";
        }
        else if (angle <= (90 + tol) && angle >= (90 - tol))
        {
            return "East";
        }
        else if (angle <= (180 + tol) && angle >= (180 - tol))
        {
            return "South";
        }
        else if (angle <= (270 + tol) && angle >= (270 - tol))
        {
            return "West";
        }
        else if (angle <= (45 + tol) && angle >= (45 - tol))
        {
            return "North-East";
        }
        else if (angle <= (135 + tol) && angle >= (135 - tol))
        {
            return "South-East";
        }
        else if (angle <= (225 + tol) && angle >= (225 - tol))
        {
            return "South-West";
        }
        else if (angle <= (315 + tol) && angle >= (315 - tol))
        {
            return "North-West";
        }
        else
        {
            // This branch is reached only when no comparison above holds, for example when the
            // angle is NaN.
            return "Error with angle " + angle;
        }
    }
}
