/*
 * Sets the main camera's orthographic size and the canvas reference resolution from
 * per-orientation inspector values, and the ResolutionManager base calls it each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeViewGameplay : ResolutionManager {
    CanvasScaler canvasScaler;
    Camera camera;

    [SerializeField] int sizeCamera_Portrail;
    [SerializeField] int sizeCamera_Landscape;

    [SerializeField] int refWidth_Landscape;
    [SerializeField] int refHeight_Landscape;

    [SerializeField] int refWidht_Portrail;
    [SerializeField] int refHeight_Portrail;

    private void Start() {
        camera = Camera.main;


    }

    public override void OnSetUp() {
        var canvas = GetComponent<Canvas>();
        canvasScaler = canvas.GetComponent<CanvasScaler>();
    }

    public override void OnHanleChangeViewGP() {
        // This class never assigns orientStart, so once orient is set the guard does not return
        // and the values are written again on every frame.
        if (orientStart == orient) {
            return;
        }

        if (orient == "Landscape") {
            camera.orthographicSize = sizeCamera_Landscape;
            canvasScaler.referenceResolution = new Vector2(refWidth_Landscape, refHeight_Landscape);
        } else if (orient == "Portrail") {
            camera.orthographicSize = sizeCamera_Portrail;
            canvasScaler.referenceResolution = new Vector2(refWidht_Portrail, refHeight_Portrail);
        }
    }
}
