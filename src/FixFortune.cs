/*
 * Resizes a set of RectTransforms and TextMeshPro labels when the screen orientation changes. At
 * setup it records their current sizes and font sizes as the portrait values, and scales them by
 * ratio times ratioRate to get the landscape values. OnUpdate writes one set or the other when
 * orient differs from orientStart, then records the new orientation.
 */
using TMPro;

using UnityEngine;

public class FixFortune : ResolutionManager {

    public RectTransform[] transforms;
    public TextMeshProUGUI[] texts;

    public Vector2[] sizeDeltas_Portrail;
    public float[] fontSizes_Portrail;

    public Vector2[] sizeDeltas_Landscape;
    public float[] fontSizes_Landscape;

    public float ratioRate = 1;

    bool isStartGame = true;
    private void Start() {
        OnUpdate();
    }

    public override void OnSetUp() {
        // These arrays are rebuilt from the scene objects, which replaces any inspector values,
        // and index i matches transforms[i] or texts[i].
        sizeDeltas_Portrail = new Vector2[transforms.Length];
        fontSizes_Portrail = new float[texts.Length];
        for (int i = 0; i < sizeDeltas_Portrail.Length; ++i) {
            sizeDeltas_Portrail[i] = transforms[i].sizeDelta;
        }

        for (int i = 0; i < fontSizes_Portrail.Length; ++i) {
            fontSizes_Portrail[i] = texts[i].fontSize;
        }

        sizeDeltas_Landscape = new Vector2[transforms.Length];
        fontSizes_Landscape = new float[texts.Length];

        for (int i = 0; i < sizeDeltas_Landscape.Length; ++i) {
            // Example: with the default 540 by 960 reference, ratio is about 1.778, so a 100 by 50
            // size with ratioRate 1 becomes about 178 by 89.
            sizeDeltas_Landscape[i] = sizeDeltas_Portrail[i] * ratio * ratioRate;
        }

        for (int i = 0; i < fontSizes_Landscape.Length; ++i) {
            fontSizes_Landscape[i] = fontSizes_Portrail[i] * ratio * ratioRate;
        }
    }

    public override void OnUpdate() {
        if (orientStart == orient) {
            return;
        }

        if (orient == "Landscape") {
            for (int i = 0; i < transforms.Length; ++i) {
                transforms[i].sizeDelta = sizeDeltas_Landscape[i];
            }
            for (int i = 0; i < texts.Length; ++i) {
                texts[i].fontSize = fontSizes_Landscape[i];
            }
        } else if (orient == "Portrail") {
            for (int i = 0; i < transforms.Length; ++i) {
                transforms[i].sizeDelta = sizeDeltas_Portrail[i];
            }
            for (int i = 0; i < texts.Length; ++i) {
                texts[i].fontSize = fontSizes_Portrail[i];
            }
        }

        orientStart = orient;
    }

    public string GetCurrentOrient() {
        return orient;
    }
}
