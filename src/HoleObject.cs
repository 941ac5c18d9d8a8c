using UnityEngine;
using TMPro;

/// <summary>
/// Đại diện cho 01 vật thể hố bên dưới mặt đất.
/// Xem thêm BaseObject, IGameStepObject
/// </summary>
public class HoleObject : BaseObject
{
    /// <summary>
    /// The counter is shared by all holes and never reset here, so numbering keeps rising across
    /// levels.
    /// </summary>
    public static int s_lastSpawnId = 0;

    [SerializeField]
    TextMeshProUGUI m_valueText;

    int m_spawnId;

    public int spawnId
    {
        get
        {
            return m_spawnId;
        }
    }

    /// <summary>
    /// Unity's Start() function. Xem thêm: http://docs.unity3d.com/ScriptReference/MonoBehaviour.Start.html
    /// </summary>
    void Start()
    {
        tag = "Hole";
    }

	protected Vector2 m_mapSize;

	public Vector2 mapSize
	{
		get { return m_mapSize; }
	}

	/// <summary>
    /// Đặt kích thước của hố
    /// </summary>
    /// <param name="size">Kích thước</param>
    public void SetSize(Vector2 size)
    {
		m_mapSize = size;

        // Size is in map units at 120 px each; the sprite is scaled by the raw size instead.
        rectTransform.sizeDelta = size * 120;
        spriteRenderer.transform.localScale = size;
    }

    /// <summary>
    /// Gán các thuộc tính cho 01 Hố Dưới Đất
    /// </summary>
    virtual public void Setup()
    {
		m_spawnId = s_lastSpawnId++;
		// The label is 1-based while spawnId starts at 0, so the first hole shows "Hole 1".
		m_valueText.text = string.Format("Hole {0}", (m_spawnId+1));
	}

    /// <summary>
    /// BaseObject.OnGameStep(float) Function
    /// </summary>
    /// <param name="dtTime">Time từ khung hình trước tới khung hình này</param>
    override public void OnGameStep(float dtTime)
    {
        base.OnGameStep(dtTime);

        // Là hố phía trước đầu zombie
        if (m_mapPos.x < -m_mapSize.x - 8)
        {
            // Front Hole is released :
            // It means this GameObject will be disabled
            gameObject.SetActive(false);
        }
    }
}
