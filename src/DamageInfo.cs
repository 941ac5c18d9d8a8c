/*
 * Drives one floating damage label. SetInfo resets the label, styles its text or background for a
 * DamageType and arms a countdown. Update lifts the label from its start position until the
 * countdown ends, then deactivates the object so it can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageInfo : MonoBehaviour
{ 

    private RectTransform   m_rectTransform;
    public RectTransform rectTransform
    {
        get { if (m_rectTransform == null) m_rectTransform = gameObject.GetComponent< RectTransform>();
            return m_rectTransform;
        }
    }

    public enum DamageType
    {
        Normal,
        Crit,
        Buff,
        Gold,
        Human,
        Bonus,
    };


    [SerializeField]
    Image m_damageBG;

    [SerializeField]
    Text m_damageText;

    string m_damage;
    DamageType m_damageType;
    Vector2 m_pos;
    float m_lifeTime;
    float m_timeFactor;
    int m_dir;


    // Use this for initialization
    void Start()
    {

    }

    public void SetInfo(string damage, DamageType damageType, Vector2 pos, float lifeTime, int dir)
    {
        m_damage = damage;
        m_damageType = damageType;
        m_pos = pos;
        m_lifeTime = 1;
        // m_lifeTime always counts down from 1, and this factor maps seconds onto that scale. For
        // example, lifeTime 0.6 gives about 1.667, so the label lasts 0.6 seconds.
        m_timeFactor = 1 / lifeTime;
        m_dir = dir;

        // Labels are reused, so the background, scale and font size are reset here before the type
        // branch below may change them again.
        m_damageBG.gameObject.SetActive(false);
        transform.localScale = Vector3.one;
        m_damageText.fontSize = 32;

        m_damageText.text = damage;

        if (damageType == DamageType.Normal)
            m_damageText.color = Color.cyan;
        else if (damageType == DamageType.Crit)
        {
            m_damageText.fontSize = 54;
            m_damageText.color = Color.red;
        }
        else if (damageType == DamageType.Buff)
        {
            m_damageText.fontSize = 54;
            m_damageText.color = Color.green;
        }
        else if (damageType == DamageType.Gold)
        {
            m_damageText.fontSize = 32;
            m_damageText.color = Color.yellow;
        }
        else if (damageType == DamageType.Bonus)
        {
            m_damageText.fontSize = 80;
            m_damageText.color = Color.yellow;
            // Bonus labels start at zero scale and are tweened toward full size over 0.2 seconds
            // with one ping-pong loop.
            this.transform.localScale = new Vector3(0, 0, 0);

			LeanTween.scale(this.gameObject, new Vector3(1f, 1f, 1f), 0.2f).setLoopPingPong(1);
        }
        else if (damageType == DamageType.Human)
        {
            // Human hits show no text, only a red 80 by 80 circle sprite.
            m_damageText.text = string.Empty;
            m_damageBG.gameObject.SetActive(true);
            m_damageBG.sprite = SpriteResourceManager.GetSprite("sprites/circle");
            m_damageBG.rectTransform.sizeDelta = new Vector2(80, 80);
            m_damageBG.color = Color.red;
        }
    }

    // Update is called once per frame
    void Update()
    {
        m_lifeTime -= Time.deltaTime * m_timeFactor;

        if (m_lifeTime <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // The lift grows from 0 to 40 units times the y scale as the countdown runs out, so
            // halfway (0.5 left) raises the label 20 units at scale 1. Bonus labels stay where
            // they started.
            Vector2 moveVec = m_pos;
            if (m_damageType != DamageType.Bonus)
                moveVec.y += (1f - m_lifeTime) * 40 * transform.localScale.y;
            rectTransform.anchoredPosition = moveVec;
        }

    }


}
