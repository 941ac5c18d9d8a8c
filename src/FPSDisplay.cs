/*
 * Measures frame time as a smoothed average and draws it in red at the top of the screen, in
 * milliseconds and frames per second, copying the same text to an optional TextMeshPro label.
 */
using UnityEngine;
using TMPro;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    public TextMeshProUGUI fpsText;

    void Update()
    {
        // Exponential moving average: each frame moves 10% toward the latest unscaled delta, e.g.
        // 0.02 with a 0.03 frame becomes 0.021.
        deltaTime += (UnityEngine.Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    private void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // Height and font size are 2% of screen height by integer division, e.g. 21 at 1080
        // pixels.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperCenter;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(1, 0, 0, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);

        if (fpsText != null)
        {
            fpsText.text = text;
        }
    }
}
