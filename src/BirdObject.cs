/*
 * Shows a bird's name and, for the money bird and the heal bird, runs a repeating timer whose
 * length depends on the equipped level. Each time the money bird's timer runs out, it grants two
 * diamonds with a floating hint.
 */
using UnityEngine;
using TMPro;
using Spine.Unity;
using Spine;
public class BirdObject : BaseObject {
    [SerializeField]
    TMPro.TextMeshProUGUI m_valueText;
    int m_birdId;
    float m_timer;
    float m_timerMax;
    void Start() {
    }

    public void Setup(int birdId) {
        this.gameObject.SetActive(true);
        m_birdId = birdId;
        BirdInfo birdInfo = DataConfigMrg.Instance.birdInfos[m_birdId];
        m_valueText.text = birdInfo.Name;

        int birdLvl = LocalPlayerProfile.Instance.gameData.FilterEquipedBirdLevel(m_birdId);
        // A timer length of −1 disables the timer for other bird types. For example, the money
        // bird at level 2 waits 28 − 8 = 20 seconds.
        m_timerMax = -1;
        m_timer = 0;
        if (m_birdId == (int)TypeBird.Giving_Me_Money_bird) {
            m_timerMax = 28 - birdLvl * 4;
        }
        else if (m_birdId == (int)TypeBird.HealStar_bird) {
            m_timerMax = 30 - birdLvl * 5;
        }
    }

    public override void OnGameStep(float dtTime) {
        // A timer length of zero or less disables the timer, which can also happen at high levels.
        if (m_timerMax <= 0)
            return;
        m_timer += dtTime;
        if (m_timer > m_timerMax) {
            // The timer resets to zero, so any overshoot from this step is dropped.
            m_timer = 0;
            if (m_birdId == (int)TypeBird.Giving_Me_Money_bird) {
                Gameplay.Instance.GainDiamon(2);
                DamageHintMgr.Instance.AddDamageInfo("+2", rectTransform.anchoredPosition, DamageInfo.DamageType.Gold);
            }
        }
    }
}
