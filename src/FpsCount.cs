/*
 * Shows a frame rate in txt by counting frames over each second of level time and displaying the
 * count from the last finished second.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsCount : MonoBehaviour
{
    public float UpdateInterval = 0.5f;
    public Text txt;
    private float m_LastInterval; // Last interval end time
    private int m_Frames = 0; // Frames over current interval
    float timeA;
    public int fps;
    public int lastFPS;
    void Start()
    {
        m_LastInterval = Time.realtimeSinceStartup;
        m_Frames = 0;
        timeA = Time.timeSinceLevelLoad;
    }


    void Update()
    {
        ++m_Frames;

        float timeNow = Time.realtimeSinceStartup;

        if (timeNow > m_LastInterval + UpdateInterval)
        {

            float fps = m_Frames / (timeNow - m_LastInterval);

            float ms = 1000.0f / Mathf.Max(fps, 0.00001f);

            m_Frames = 0;
            m_LastInterval = timeNow;
        }

        // Each frame inside the one-second window adds one to fps. The first frame past the window
        // stores fps + 1, which counts that frame too. At a steady 60 frames per second this gives
        // about 61.
        if (Time.timeSinceLevelLoad - timeA <= 1)
        {
            fps++;
        }
        else
        {
            lastFPS = fps + 1;
            timeA = Time.timeSinceLevelLoad;
            fps = 0;
        }
        // txt is rewritten every frame, but its value changes only when a window ends.
        txt.text = lastFPS + string.Empty;
    }
}
