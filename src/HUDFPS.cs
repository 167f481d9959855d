/*
 * Shows a frame rate on the Text component of the same GameObject, averaged over updateInterval
 * seconds. LateUpdate adds up per-frame rates; when the interval runs out it prints their mean,
 * picks a colour and resets the three counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5F;
    private float accum;
    private int frames;
    private float timeleft;
    private Text textFPS;

    void Start()
    {
        timeleft = updateInterval;
        textFPS = gameObject.GetComponent<Text>( );
    }

    void LateUpdate()
    {
        timeleft -= Time.deltaTime;
        // Adds the instantaneous rate scaled by timeScale. For example, a deltaTime of 0.02 at
        // timeScale 1 adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            // For example, 25 frames with an accum of 1250 give 50.00 FPS, which is green; below
            // 25 is yellow and below 15 is red.
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            textFPS.text = format;

            if (fps < 15)
            {
                textFPS.color = Color.red;
            }
            else if (fps < 25)
            {
                textFPS.color = Color.yellow;
            }
            else
            {
                textFPS.color = Color.green;
            }

            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
