using UnityEngine;

public class FPS : MonoBehaviour
{
    private float accum = 0;    // FPS accumulated over the interval
    private int   frames = 0;    // Frames drawn over the interval
    /// <summary>
    /// Starts at zero, so the first reading covers only one frame.
    /// </summary>
    private float timeleft;        // Left time for current interval
    private float fps  = 0;
    private float frameCount = 0;

    private float timeA;
    private int   lastFPS;
    private float updateInterval = 1f ;

    GUIStyle guiStyle = new GUIStyle();    //font 사이즈와 폰트 색결정

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = -1;
        timeA = Time.timeSinceLevelLoad;
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds timeScale/deltaTime; at deltaTime 0.02 and timeScale 1 that is 50.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
        
        // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 ) {
            frameCount  = frames;
            // Mean of the per-frame rates; frameCount is the raw frame count for the interval.
            fps         = (accum/frames);
            timeleft    = updateInterval;
            accum       = 0.0f;
            frames      = 0;
        }
    }

    void OnGUI() {
        guiStyle.fontSize = 30;
        guiStyle.normal.textColor = Color.yellow;
        GUILayout.Label("FPS : " + fps.ToString(), guiStyle);
        GUILayout.Label("FRAME : " + frameCount.ToString() , guiStyle);
        GUILayout.Label("DPI : " + Screen.dpi.ToString(), guiStyle);
    }
}
