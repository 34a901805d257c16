using UnityEngine;

// Class written to the GUIText it is attached to
// outputs the current frames per second
// Attach this to any object and make sure you assign a GUIText component to it.
// Writing your own code to output FPS using Time.time is very inaccurate. Real framerate is affected by a multitude of factors
// such as Time.timeScale, vSyncCount, and the actual framerate you're getting. It's not as simple as the deltaTime.

public class InputDebug : MonoBehaviour
{
    private float accum;
    private int frames;
    private float timeleft;
    public float updateInterval = 0.5f;
    private GameManager controller;

    void Start()
    {
        // Without a GUIText the component disables itself, so Update never runs.
        if (!guiText)
        {
            print("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
        controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();

    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds each frame's instant rate, scaled by timeScale. The mean is taken below. Example:
        // three frames of 0.02 s at timeScale 1 give accum 150 and 50 FPS.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            guiText.text = format + ", Time:  " + Mathf.RoundToInt(controller.GetTime()).ToString();

            // Below 10 is red, 10 up to 30 is yellow, and 30 or more is green.
            if (fps < 10)
                guiText.material.color = Color.red;
            else
                if (fps < 30)
                    guiText.material.color = Color.yellow;
                else
                    guiText.material.color = Color.green;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
