/*
 * Changes the game theme once when a Player-tagged collider enters; ResetTrigger re-enables the
 * collider and clears the flag to arm it again.
 */
using UnityEngine;

public class TriggerChangeTheme : MonoBehaviour
{

    bool m_hasTriggerOnce = false;
    BoxCollider2D m_boxCollider2d = null;

    void Awake()
    {
        m_boxCollider2d = GetComponent<BoxCollider2D>();
    }
    // Use this for initialization
    void Start ()
    {
	
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (m_hasTriggerOnce)
        {
            return;
        }

        // Contacts that are not Player-tagged leave the trigger armed.
        if (collision.CompareTag("Player"))
        {
            m_hasTriggerOnce = true;
            m_boxCollider2d.enabled = false;
            Gameplay.Instance.ChangeTheme();
        }
    }

    public void ResetTrigger()
    {
        m_boxCollider2d.enabled = true;
        m_hasTriggerOnce = false;
    }
}
