/*
 * A bomb obstacle that stays hidden until culling reveals it and is removed when it scrolls past x
 * = −8. Explosion, CutByNinja and FreezeByGhost play their own clip and disable the collider; the
 * clip's completion then deactivates the bomb. TurnIntoGold hides it at once and spawns a gold
 * group.
 */
using UnityEngine;
using TMPro;
using Gamelogic.Extensions;

public class BombObject : BaseObject {

    CircleCollider2D m_collider;
    public CircleCollider2D Collider {
        get {
            if (m_collider == null)
                m_collider = GetComponent<CircleCollider2D>();
            return m_collider;
        }
    }

    void Start() {
        PlayDefaultAnim();
    }

    public void Setup() {
        // Setup re-enables the collider that a previous explosion turned off, because bombs are
        // reused.
        Collider.enabled = true;
        // The base OnGameStep shows the avatar again once the bomb is within 8 units.
        if (skeletonAnimation) { // hide avatar
            skeletonAnimation.enabled = false;
            skeletonAnimation.gameObject.SetActive(false);
        }
        PlayDefaultAnim();
    }

    public override void OnGameStep(float dtTime) {
        base.OnGameStep(dtTime);
        // A bomb that scrolls off without being triggered counts as skipped for the current bonus
        // type.
        if (m_mapPos.x < -8) {
            gameObject.SetActive(false);
            QuestMgr.Instance.SignalAction("skip_bomb", Gameplay.Instance.currentBonusType.ToString());
        }
    }

    public override void PlayDefaultAnim(bool bForce = false) {
        if (skeletonAnimation == null)
            return;
        int animIdx = GLRandom.Range(1, 3);
        animIdx = 2;
        skeletonAnimation.AnimationState.SetAnimation(0, "Idle_Bomb_" + animIdx, true);
    }

    public void Explosion() {
        Gameplay.Instance.DoShake(0.5f);
        // Disabling the collider stops further collisions during the clip. The pose reset keeps
        // the idle pose from bleeding into the new clip.
        Collider.enabled = false;
        SFXManager.instance.PlaySound(TypeSound.Bomb_Exp);
        skeletonAnimation.Skeleton.SetToSetupPose();
        PlayAnim("Explosion", false, OnExplosionDone);
    }

    public void CutByNinja() {
        Gameplay.Instance.DoShake(0.5f);
        Collider.enabled = false;
        SFXManager.instance.PlaySound(TypeSound.Bomb_Slash);
        skeletonAnimation.Skeleton.SetToSetupPose();
        PlayAnim("Bomb_Ninja", false, OnExplosionDone);
    }

    public void FreezeByGhost() {
        Gameplay.Instance.DoShake(0.5f);
        Collider.enabled = false;
        SFXManager.instance.PlaySound(TypeSound.Bomb_Freeze);
        skeletonAnimation.Skeleton.SetToSetupPose();
        PlayAnim("Bomb_Ghost", false, OnExplosionDone);
    }

    public void TurnIntoGold() {
        gameObject.SetActive(false);
        AnimationFxManager.Instance.CreateNewAnimationFx("goldenObject", transform.position);
        int amount = GLRandom.Range(16, 20);
        Vector2 mapPos = this.mapPos;
        // Gold appears one unit ahead of the bomb's spot.
        mapPos.x = mapPos.x + 1;
        Gameplay.Instance.CreateGoldGroup(3, mapPos, amount);
    }
    void OnExplosionDone(Spine.TrackEntry trackEntry) {
        gameObject.SetActive(false);
    }
}
