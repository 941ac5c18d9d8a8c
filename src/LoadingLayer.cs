using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay that Main.LoadScene puts up while a scene loads: a fill bar and a percentage text that
/// follow the load's progress. Main destroys it when the scene is loaded.
/// </summary>
public class LoadingLayer : MonoBehaviour
{
    [SerializeField] private Image m_progressBar;
    [SerializeField] private TextMeshProUGUI m_progressText;

    public void Show()
    {
        gameObject.SetActive(true);
        UpdateProcessStep(0f);
    }

    /// <summary>
    /// progress comes from AsyncOperation.progress, which stops at 0.9 until the scene activates, so
    /// it is scaled to reach 100% there.
    /// </summary>
    public void UpdateProcessStep(float progress)
    {
        float ratio = Mathf.Clamp01(progress / 0.9f);
        if (m_progressBar != null)
        {
            m_progressBar.fillAmount = ratio;
        }
        if (m_progressText != null)
        {
            m_progressText.text = Mathf.RoundToInt(ratio * 100f) + "%";
        }
    }
}
