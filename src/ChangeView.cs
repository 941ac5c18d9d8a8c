/*
 * Switches a UI between a portrait panel and a landscape panel, each held in a CanvasGroup. The
 * ResolutionManager base reports the orientation each frame. OnUpdate acts only when it differs
 * from orientStart: it shows one group, hides the other, and records the new value so that later
 * frames return early.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeView : ResolutionManager
{
    [SerializeField] CanvasGroup portrailCanvasGroup;
    [SerializeField] CanvasGroup landscapeCanvasGroup;
    /// <summary>
    /// When set, a hidden panel is also deactivated, not only made transparent and closed to input.
    /// </summary>
    [SerializeField] bool alwaysHide;

    /// <summary>
    /// Runs from the base Awake, so both panels start active and alpha and the input flags decide
    /// what is seen.
    /// </summary>
    public override void OnSetUp() {
        portrailCanvasGroup.gameObject.SetActive(true);
        landscapeCanvasGroup.gameObject.SetActive(true);
    }

    public void Open() {
        // Unlike OnUpdate, this neither checks nor records orientStart, so it reapplies the
        // current orientation every time.
        if(orient == "Landscape") {
            HandlePortrail(false);
            HandleLandscape(true);
        }

        if(orient == "Portrail") {
            HandlePortrail(true);
            HandleLandscape(false);
        }
    }

    public override void OnHandle() {
        // Check has already run OnUpdate in the same Update, so this second call normally returns
        // at the orientStart check.
        OnUpdate();
    }

    public override void OnUpdate() {
        base.OnUpdate();
        if(orientStart == orient) {
            return;
        }

        if(orient == "Landscape") {
            HandlePortrail(false);
            HandleLandscape(true);
        }

        if(orient == "Portrail") {
            HandlePortrail(true);
            HandleLandscape(false);
        }

        orientStart = orient;
    }

    void HandlePortrail(bool isHandle) {
        if(isHandle) {
            portrailCanvasGroup.alpha = 1;
            if (alwaysHide) {
                portrailCanvasGroup.gameObject.SetActive(true);
            }
        } else {
            portrailCanvasGroup.alpha = 0;
            if(alwaysHide) {
                portrailCanvasGroup.gameObject.SetActive(false);
            }
        }

        portrailCanvasGroup.interactable = isHandle;
        portrailCanvasGroup.blocksRaycasts = isHandle;
    }

    void HandleLandscape(bool isHandle) {
        if (isHandle) {
            landscapeCanvasGroup.alpha = 1;
            if(alwaysHide) {
                landscapeCanvasGroup.gameObject.SetActive(true);
            }
        } else {
            landscapeCanvasGroup.alpha = 0;
            if(alwaysHide) {
                landscapeCanvasGroup.gameObject.SetActive(false);
            }
        }

        landscapeCanvasGroup.interactable = isHandle;
        landscapeCanvasGroup.blocksRaycasts = isHandle;
    }
}
