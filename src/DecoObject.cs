/*
 * Scrolls a scenery element left for parallax while play is running. Each layer moves at its own
 * fraction of the current move speed. The object deactivates once it has passed completely off the
 * left edge.
 */
using UnityEngine;

public class DecoObject : MonoBehaviour {
    RectTransform rectTransform;
    Vector2 startPosition;

    public enum LAYER {
        LAYER_1,
        LAYER_2,
        LAYER_3,
    }

    [SerializeField]
    private LAYER layerType;

    float scrolledDistance;

    float speedOffset;

    void Start() {
        rectTransform = GetComponent<RectTransform>();
        // The start position is captured once, and all scrolling is measured from it.
        startPosition = rectTransform.anchoredPosition;
        switch (layerType) {
            // Higher layers scroll faster. Layer 3 moves at 0.115 of the move speed, against 0.08
            // for layer 1.
            case LAYER.LAYER_1:
                speedOffset = 0.08f;
                break;
            case LAYER.LAYER_2:
                speedOffset = 0.10f;
                break;
            case LAYER.LAYER_3:
                speedOffset = 0.115f;
                break;
            default:
                break;
        }
    }

    void FixedUpdate() {
        if (!Gameplay.Instance.IsPlaying) {
            // When play stops, the scrolled distance resets, but the element stays where it is
            // until the next playing step puts it back near its start.
            scrolledDistance = 0;
            return;
        }

        // Offset is the distance scrolled so far, each step at that step's speed, so a speed
        // change alters only how fast scenery moves on.
        float moveSpeed = Gameplay.Instance.GetCurrenMoveXSpeed() * speedOffset * 120f;

        scrolledDistance += Time.deltaTime * moveSpeed;

        float moveOffset = scrolledDistance;

        rectTransform.anchoredPosition = startPosition + Vector2.left * moveOffset;

        // The element is hidden once its x is past minus its own width, with 8 units of margin.
        if (rectTransform.anchoredPosition.x < -rectTransform.sizeDelta.x - 8f) {
            this.gameObject.SetActive(false);
        }
    }
}
