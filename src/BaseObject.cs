/*
 * Base for every board object. It lazily caches the RectTransform, the first SpriteRenderer and
 * the Spine SkeletonAnimation, and keeps a map position in game units that is mirrored onto the
 * anchored position at 120 per unit. It also wraps Spine playback on track 0. Subclasses override
 * OnGameStep, PlayDefaultAnim and OnVisibleAnimation. The base step turns a disabled skeleton back
 * on once the object is within x ≤ 8.
 */
using UnityEngine;
using TMPro;
using Spine.Unity;
using Spine;

public class BaseObject : MonoBehaviour {
    RectTransform m_rectTransform;
    public RectTransform rectTransform {
        get {
            // Re-queries while the result is null, so a missing component is looked up on each
            // access.
            if (m_rectTransform == null)
                m_rectTransform = gameObject.GetComponent<RectTransform>();
            return m_rectTransform;
        }
    }

    bool m_spriteRendererChecked;
    SpriteRenderer m_spriteRenderer;
    public SpriteRenderer spriteRenderer {
        get {
            // The checked flag caches even a null result, so the search runs only once per object.
            if (m_spriteRendererChecked == false) {
                m_spriteRendererChecked = true;
                m_spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
            }
            return m_spriteRenderer;
        }
    }

    public GameObject spineAvatar;
    bool m_skeletonAnimationChecked;
    SkeletonAnimation m_skeletonAnimation;
    public SkeletonAnimation skeletonAnimation {
        get {
            if (m_skeletonAnimationChecked == false) {
                m_skeletonAnimationChecked = true;
                // A configured spineAvatar is searched first; otherwise the object's own children
                // are searched.
                if (spineAvatar) {
                    m_skeletonAnimation = spineAvatar.GetComponentInChildren<SkeletonAnimation>();
                }
                else {
                    m_skeletonAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();
                }
            }
            return m_skeletonAnimation;
        }
    }

    private bool activeAnimationCulling = true;
    public bool ActiveAnimationCulling {
        get { return activeAnimationCulling; }
        set { activeAnimationCulling = value; }
    }

    public virtual void PlayAnim(string animName, bool bLoop = false, Spine.AnimationState.TrackEntryDelegate onCompleteCallBack = null) {
        if (skeletonAnimation == null)
            return;

        // If track 0 is still running an animation whose name contains animName, the track is
        // cleared so the clip restarts. Matching is by substring, so "Up_1" also matches a running
        // "Up_12".
        if (skeletonAnimation.AnimationState != null && skeletonAnimation.AnimationState.GetCurrent(0) != null
            && (skeletonAnimation.AnimationName.Contains(animName)) && skeletonAnimation.AnimationState.GetCurrent(0).IsComplete == false) {
            skeletonAnimation.AnimationState.ClearTrack(0);
        }
        var trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, animName, bLoop);

        if (onCompleteCallBack != null) {
            // The callback is attached to the new entry only, so it fires for this playback and
            // not for later clips.
            trackEntry.Complete += onCompleteCallBack;
        }
    }

    public virtual void PlayDefaultAnim(bool bForce = false) {
    }

    protected Vector2 m_mapPos;
    public Vector2 mapPos {
        get { return m_mapPos; }
    }
    public virtual void SetMapPos(Vector2 mapPos) {
        m_mapPos = mapPos;
        // For example, map (1.5, 2) becomes anchored (180, 240).
        rectTransform.anchoredPosition = m_mapPos * 120f;
    }

    void Start() {
    }

    public virtual void OnGameStep(float dtTime) {
        // Skeletons switched off to hide an object come back once it scrolls within 8 units. The
        // skeleton's object is reactivated and subclasses get OnVisibleAnimation.
        if (ActiveAnimationCulling && skeletonAnimation != null && !skeletonAnimation.enabled) {
            if (m_mapPos.x <= 8f) {
                skeletonAnimation.enabled = true;
                skeletonAnimation.gameObject.SetActive(true);
                OnVisibleAnimation();
            }
        }
    }
    public virtual void OnVisibleAnimation() { }
}
