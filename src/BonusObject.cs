/*
 * A pickup that hides its Spine animation and grants a bonus when the player touches it. The bonus
 * is Random unless SetDropBonus chose one. Touching it also plays a sound, updates quests and
 * statistics, and deactivates the pickup. It is removed once it scrolls past x = −8.
 */
using UnityEngine;
using TMPro;

public class BonusObject : BaseObject {
    BonusType m_dropBonus = BonusType.Random;
    void Start() {
        if (skeletonAnimation) {
            skeletonAnimation.enabled = false;
        }
    }

    public void SetDropBonus(BonusType bonusType) {
        m_dropBonus = bonusType;
    }

    public void OnTriggerEnter2D(Collider2D other) {
        // Only colliders tagged "Player" collect it. Deactivating first keeps a second contact
        // from granting the bonus again.
        if (other.tag == "Player") {
            SFXManager.instance.PlaySound(TypeSound.GainBonus);
            gameObject.SetActive(false);
            QuestMgr.Instance.SignalAction("collect_bonus");
            Gameplay.Instance.StatisticBonus();
            Gameplay.Instance.OnGainBonus(m_dropBonus);
            LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.INGAME_COLLECT_BONUS, null, m_dropBonus);
        }
    }

    public override void OnGameStep(float dtTime) {
        base.OnGameStep(dtTime);
        if (m_mapPos.x < -8) {
            gameObject.SetActive(false);
        }
    }

    void Update() {

    }

}
