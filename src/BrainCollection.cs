/*
 * Shows a 10 by 10 grid of circle images, one per brain, and animates newly collected brains into
 * it. Show builds the grid once; SetupGainEffect reads brain and BrainCollected from
 * LocalPlayerProfile, lights the new slots, and either adds the gain to brain or, when the grid
 * fills, resets brain in CollectTiket and reruns after the scratch card closes. MainMenu polls
 * wasDoneGain to finish its result sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrainCollection : MonoBehaviour
{
    [SerializeField]
    RectTransform m_gridRect;

    Image[] m_brainSlots = null;

    /// <summary>
    /// Cleared by Show; set once no gain is left to animate or the remainder has been added to
    /// brain.
    /// </summary>
    bool m_doneGain = false;
    public bool wasDoneGain { get { return m_doneGain; } }

    // Start is called before the first frame update
    void Start()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
        m_doneGain = false;

        if (m_brainSlots == null)
        {
            m_brainSlots = new Image[10 * 10];

            // Cells are the rect size over ten, truncated: a 505 wide rect gives 50 pixel cells.
            int wCell = (int)(m_gridRect.rect.width / 10);
            int hCell = (int)(m_gridRect.rect.height / 10);
            GridLayoutGroup gridLayoutGroup = m_gridRect.gameObject.AddComponent<GridLayoutGroup>();
            gridLayoutGroup.cellSize = new Vector2(wCell, hCell);

            Sprite cellSprite = SpriteResourceManager.GetSprite("circle");
            for (int j = 0; j < 10; j++)
            {
                for (int i = 0; i < 10; i++)
                {
                    GameObject cell = new GameObject("cell");
                    cell.transform.SetParent(m_gridRect.transform, false);
                    Image image = cell.AddComponent<Image>();
                    image.sprite = cellSprite;

                    m_brainSlots[j * 10 + i] = image;
                }
            }
        }

        SetupGainEffect();
    }

    void SetupGainEffect()
    {
        int lastBrain = LocalPlayerProfile.Instance.gameData.brain;
        int lastCollectedBrain = LocalPlayerProfile.Instance.gameResultData.BrainCollected;

        for (int idx = 0; idx < 100; idx++)
        {
            m_brainSlots[idx].enabled = idx < lastBrain;
        }

        // No new item collected and brain is not full
        // Done 
        if (lastCollectedBrain == 0
            && lastBrain != 100)
        {
            m_doneGain = true;
            return;
        }

        bool bGainTicket = false;
        if (lastBrain + lastCollectedBrain >= 100)
        {
            // Caps the gain at what fills the grid: brain 95 with 8 collected lights 5, and the
            // other 3 stay in BrainCollected for the rerun.
            lastCollectedBrain = 100 - lastBrain;
            bGainTicket = true;
        }

        if (lastCollectedBrain > 0)
        {
            // 0.1 s plus 0.1 s per brain, capped at 1.5 s.
            float duration = Mathf.Min(0.1f + lastCollectedBrain * 0.1f, 1.5f);

            LeanTween.value(m_gridRect.gameObject, 0, lastCollectedBrain - 0.5f, duration)
                .setDelay(1)
                .setOnUpdate((float v) =>
                {
                    // v ends at gain - 0.5, so (int)v reaches gain - 1 and the last slot lit is
                    // index 99 at most.
                    for (int i = 0; i <= lastBrain + (int)v; i++)
                    {
                        if (!m_brainSlots[i].enabled)
                        {
                            m_brainSlots[i].enabled = true;
                        }
                    }
                })
                .setOnComplete(() =>
                {
                    if (bGainTicket)
                    {
                        LeanTween.delayedCall(1, () =>
                        {
                            LocalPlayerProfile.Instance.gameResultData.BrainCollected -= lastCollectedBrain;
                            CollectTiket();
                        });
                    }
                    else
                    {
                        LocalPlayerProfile.Instance.gameData.brain += lastCollectedBrain;
                        m_doneGain = true;
                    }
                });
        }
        else if (lastBrain >= 100)
        {
            LeanTween.delayedCall(1, () =>
            {
                CollectTiket();
            });
        }
    }

    private void CollectTiket()
    {
        LocalPlayerProfile.Instance.gameData.brain = 0;
        // The card's hide callback reruns the gain with brain at 0, lighting any leftover
        // BrainCollected on an empty grid.
        MainMenu.Instance.OnShowScratchCard(() =>
        {
            SetupGainEffect();
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
