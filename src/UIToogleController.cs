/*
 * Animated on/off switch for either background music or sound effects, chosen by isBGM. Start
 * reads the saved status and snaps the cursor with SetToggle, and Update re-snaps it whenever the
 * button's width changes. A click tweens the cursor to the opposite side. Only when the tween
 * completes does it swap labels and sprite, store and save the new status, and switch the matching
 * sound manager. currentDirect flips at click time, before the animation ends.
 */
using TMPro;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using Simple_Utility_Template;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class UIToogleController : MonoBehaviour
{
    [SerializeField]
    private bool isBGM;
    [SerializeField]
    private GameObject onSoundLbl;
    [SerializeField]
    private GameObject offSoundLbl;
    private Button m_button;
    [Space]
    [SerializeField]
    private float animatedDuration = 1;
    /// <summary>
    /// 1 when the cursor is on the on side, 0 when it is on the off side.
    /// </summary>
    private int currentDirect;
    /// <summary>
    /// Last seen button width, which Update compares against to detect layout changes.
    /// </summary>
    private float prevWidth;
    private float baseWidth;
    private float controlWidth;
    /// <summary>
    /// True while a switch tween runs; clicks during that time are ignored.
    /// </summary>
    private bool isDoingSwitch;

    [SerializeField]
    private RectTransform controlCursor;
    [SerializeField]
    private Sprite toggleOnSprite;
    [SerializeField]
    private Sprite toggleOffSprite;

    [SerializeField]
    private TextMeshProUGUI txtToggleLable;
    [SerializeField]
    private float controlOffsetX;

    [SerializeField]
    private int initDirect;

    // Use this for initialization
    void Start()
    {
        m_button = GetComponent<Button>();
        // Widths come from sizeDelta, which equals the rendered size only when the RectTransform's
        // anchors are not stretched.
        prevWidth = baseWidth = this.m_button.GetComponent<RectTransform>().sizeDelta.x;
        controlWidth = controlCursor.GetComponent<RectTransform>().sizeDelta.x;
        m_button.onClick.AddListener(OnSwitchToggle);

        bool isActive;
        if (isBGM)
        {
            isActive = LocalPlayerProfile.Instance.gameData.BGMStatus;
        }
        else
        {
            isActive = LocalPlayerProfile.Instance.gameData.SoundStatus;
        }

        if (isActive)
        {
            // Start shows the saved state; a later size change re-places the cursor in Update.
            currentDirect = 1;
        }
        else
        {
            currentDirect = 0;
        }
        // Applies the saved state without animation; SetToggle also turns the sound manager on or
        // off to match.
        SetToggle(isActive);
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame. A width change recomputes both widths and re-snaps the cursor on
        // its current side.
        if (prevWidth != this.m_button.GetComponent<RectTransform>().sizeDelta.x)
        {
            prevWidth = baseWidth = this.m_button.GetComponent<RectTransform>().sizeDelta.x;
            controlWidth = controlCursor.GetComponent<RectTransform>().sizeDelta.x;
            SetToggle(currentDirect == 1);
        }
    }
    private void OnSwitchToggle()
    {
        if (isDoingSwitch)
        {
            return;
        }
        isDoingSwitch = true;


        // The cursor moves between plus and minus offset. Example: button 200, cursor 80 and
        // controlOffsetX 10 give 100 - 40 - 10 = 50, so on is x = 50 and off is x = -50.
        var offset = baseWidth * 0.5f - controlWidth * 0.5f - controlOffsetX;

        if (currentDirect == 0)
        {
            currentDirect = 1;
            // The third argument snaps the tween to whole pixels. Labels, sprite, saved status and
            // sound change only in onComplete.
            controlCursor.DOAnchorPosX(offset, animatedDuration, true)
                .SetEase(Ease.InOutBack)
                .onComplete = () =>
                {

                    onSoundLbl.SetActive(true);
                    offSoundLbl.SetActive(false);
                    this.m_button.GetComponent<Image>().sprite = toggleOnSprite;

                    // Cleared inside the completion callback, which is what re-enables clicks.
                    isDoingSwitch = false;

                    if (isBGM)
                    {
                        LocalPlayerProfile.Instance.gameData.BGMStatus = true;
                    }
                    else
                    {
                        LocalPlayerProfile.Instance.gameData.SoundStatus = true;
                    }

                    LocalPlayerProfile.Instance.SaveCommonData();

                    if (isBGM)
                    {
                        MusicManager.instance.OnSound();
                    }
                    else
                    {
                        SFXManager.instance.OnSound();
                        // Only turning effects on plays a confirmation sound; turning them off
                        // plays nothing.
                        SFXManager.instance.PlaySound(TypeSound.Sound_Status_On_BG);
                    }

                };
        }
        else
        {
            currentDirect = 0;
            controlCursor.DOAnchorPosX(-offset, animatedDuration, true)
                .SetEase(Ease.InOutBack)
                .onComplete = () =>
                {
                    onSoundLbl.SetActive(false);
                    offSoundLbl.SetActive(true);
                    this.m_button.GetComponent<Image>().sprite = toggleOffSprite;
                    isDoingSwitch = false;
                    if (isBGM)
                    {
                        LocalPlayerProfile.Instance.gameData.BGMStatus = false;
                    }
                    else
                    {
                        LocalPlayerProfile.Instance.gameData.SoundStatus = false;
                    }

                    LocalPlayerProfile.Instance.SaveCommonData();
                    if (isBGM)
                    {
                        MusicManager.instance.OffSound();
                    }
                    else
                    {
                        SFXManager.instance.OffSound();
                    }
                };
        }

    }

    /// <summary>
    /// Places the cursor instantly and sets labels, sprite, currentDirect and sound state without
    /// saving. Start and Update rely on it, and it is public so other code can force a state.
    /// </summary>
    public void SetToggle(bool isON)
    {
        var offset = baseWidth * 0.5f - controlWidth * 0.5f - controlOffsetX;

        if (isON)
        {

            controlCursor.anchoredPosition = new Vector2(offset, controlCursor.anchoredPosition.y);

            onSoundLbl.SetActive(true);
            offSoundLbl.SetActive(false);
            m_button.GetComponent<Image>().sprite = toggleOnSprite;
            currentDirect = 1;

            if (isBGM)
            {
                MusicManager.instance.OnSound();
            }
            else
            {
                SFXManager.instance.OnSound();
            }

        }
        else
        {
            controlCursor.anchoredPosition = new Vector2(-offset, controlCursor.anchoredPosition.y);

            onSoundLbl.SetActive(false);
            offSoundLbl.SetActive(true);
            m_button.GetComponent<Image>().sprite = toggleOffSprite;
            currentDirect = 0;
            if (isBGM)
            {
                MusicManager.instance.OffSound();
            }
            else
            {
                SFXManager.instance.OffSound();
            }
        }
    }

}
