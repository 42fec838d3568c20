/*
 * Shows an FPS readout that the OnTriggerFPSCounter event can hide or show. Update sums per-frame
 * FPS samples over updateInterval seconds. At the end of each interval it formats the average and
 * picks a colour, which OnGUI draws with GUILayout.
 */
using UnityEngine;

public class FpsCounterLabel : MonoBehaviour
{
    public float updateInterval = 0.5f;
    private Color displayColor = Color.white;
    private string displayText = string.Empty;
    private float mAccumulatedFps = 0.0f;
    private int mFrames = 0;
    private float mTimeLeft = 0.0f;
    private bool isShowing = true;
    
    void OnEnable()
    {
        EventManager.OnTriggerFPSCounter += SetFPSCounterVisibility;
    }
    
    void OnDisable()
    {
        EventManager.OnTriggerFPSCounter -= SetFPSCounterVisibility;
    }
    
    void SetFPSCounterVisibility(bool value)
    {
        isShowing = value;
        // Hiding clears the text. Update stops sampling while hidden, so the counters freeze until
        // the readout is shown again.
        if(value == false)
            displayText = string.Empty;
    }

    void OnGUI()
    {
        if(isShowing)
        {
            Color origColor = GUI.color;
            GUI.color = displayColor;
            // The leading newlines push the label down below the top-left corner.
            GUILayout.Label("\n\n\n\n\n" + displayText);
            GUI.color = origColor;
        }
    }

    void Update()
    {
        if(!isShowing)
            return;
        
        mTimeLeft -= Time.deltaTime;
        // Each frame adds timeScale / deltaTime; at scale 1 with a 0.02 s frame, that adds 50. A
        // zero deltaTime adds nothing, but the frame still counts toward the average.
        mAccumulatedFps += Time.deltaTime <= 0 ? 0.0f : (Time.timeScale / Time.deltaTime);
        ++mFrames;

        // Interval ended - update GUI text and start new interval
        if( mTimeLeft <= 0.0 )
        {
            // Display whole frames per second
            float fps = mAccumulatedFps / mFrames;
            displayText = System.String.Format("FPS: {0:F0}", fps);
            
            // The colour is chosen from the unrounded average. An average of 9.6 therefore
            // displays as "10" but is coloured red.
            if(fps < 10)
                displayColor = Color.red;
            else if(fps < 30)
                displayColor = Color.yellow;
            else
                displayColor = Color.green;

            mTimeLeft = updateInterval;
            mAccumulatedFps = 0.0f;
            mFrames = 0;
        }
    }
}
