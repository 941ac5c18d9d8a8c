using UnityEngine;

/// <summary>
/// Đại diện cho 01 vật thể mặt đất nằm ngang.
/// Vì là GameObject để hiển thị nên ta đặt 01 Box Collider 2D lên. Đây là 01 Collider dạng khối chữ nhật.
/// Xem thêm BaseObject, IGameStepObject
/// </summary>
public class GroundTransition : GroundObject
{
    /// <summary>
    /// Unity's Start() function. Xem thêm: http://docs.unity3d.com/ScriptReference/MonoBehaviour.Start.html
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// Gán các thuộc tính cho 01 Vật thể
    /// </summary>
    override public void Setup()
    {
        // The transition sprite is set directly and theme selection is skipped.
        spriteRenderer.sprite = tileTransiton;
    }

    /// <summary>
    /// BaseObject.OnGameStep(float) Function
    /// </summary>
    /// <param name="dtTime">Time từ khung hình trước tới khung hình này</param>
    override public void OnGameStep(float dtTime)
    {
        // Là mặt đất phía trước đầu zombie
        if (m_mapPos.x < -m_mapSize.x - 8)
        {
            // Front Ground Collider will be released :
            // It means this GameObject will be disabled
            gameObject.SetActive(false);
            // Hiding the theme happens on every step while the tile is past the edge, not just
            // once.
            Gameplay.Instance.HideTransitionTheme();
        }
    }
}
