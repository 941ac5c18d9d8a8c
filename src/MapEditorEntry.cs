/*
 * List entry that exposes its name text and button and marks selection by tinting its background
 * image.
 */
using UnityEngine;

public class MapEditorEntry : MonoBehaviour
{
    [SerializeField]
    TMPro.TextMeshProUGUI m_nameText;
    public TMPro.TextMeshProUGUI nameText { get { return m_nameText; } }

    [SerializeField]
    UnityEngine.UI.Button m_button;
    public UnityEngine.UI.Button button { get { return m_button; } }

    UnityEngine.UI.Image m_bgImage;
    /// <summary>
    /// Looks up the Image on this object on first use and caches it.
    /// </summary>
    public UnityEngine.UI.Image bgImage
    {
        get
        {
            if (m_bgImage == null)
            {
                m_bgImage = gameObject.GetComponent<UnityEngine.UI.Image>();
            }
            return m_bgImage;
        }
    }

    public void SetHighlight(bool b)
    {
        bgImage.color = b ? Color.green : Color.white;
    }

    void Start()
    {

    }

    void Update()
    {
    }
}
