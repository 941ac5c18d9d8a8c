/*
 * A two-panel scratch card. Init builds a fresh texture per mask, draws a weighted random prize
 * for each panel and hides the prize balloons and both buttons. The Begin handlers record where a
 * press starts in mask-local space, and the Drag handlers erase pixel squares along the stroke
 * from that point. Once enough of a panel's middle band is clear, the panel is marked cleared, its
 * balloon is shown and its prize is granted and saved. The buy and OK buttons appear only when
 * both panels are cleared, and Hide deactivates the card and runs the callback passed to Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using System;

public class ScratchCard : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI m_prizeLeftBalloon;

    [SerializeField]
    TextMeshProUGUI m_prizeLeftText;

    [SerializeField]
    Image m_maskLeft;
    /// <summary>
    /// Created by Init at the mask's rect size and painted by the drag handler; the next Init
    /// destroys it together with its sprite.
    /// </summary>
    Texture2D m_texLeft;
    LotteInfo m_leftPrizeInfo;

    [SerializeField]
    TextMeshProUGUI m_prizeRightBalloon;

    [SerializeField]
    TextMeshProUGUI m_prizeRightText;

    [SerializeField]
    Image m_maskRight;
    Texture2D m_texRight;
    LotteInfo m_rightPrizeInfo;

    [SerializeField]
    GameObject m_buyButton;

    [SerializeField]
    GameObject m_okButton;

    Action m_onHideCB;

    /// <summary>
    /// Mask-local position of the previous accepted stroke point; Init sets it to (999, 999), and
    /// the Begin handler replaces it with the press position.
    /// </summary>
    Vector2 m_lastLeftPoint;
    Vector2 m_lastRightPoint;

	// Use this for initialization
	void Start ()
    {
    }

    /// <summary>
    /// Must run before any scratch handler, since they use the textures, prize infos and flags set
    /// here; the callback is kept for Hide and the buy button.
    /// </summary>
    public void Init(Action hideCB = null)
    {
        m_onHideCB = hideCB;

        gameObject.SetActive(true);

        // A reused card frees the texture and sprite that the previous Init made.
        if (m_texLeft != null) { Destroy(m_maskLeft.sprite); Destroy(m_texLeft); }
        if (m_texRight != null) { Destroy(m_maskRight.sprite); Destroy(m_texRight); }

        // The rect size is truncated to whole pixels, so a 200.7 by 100.2 mask gives a 200 by 100
        // texture; the sprite covers the whole texture with its pivot at the lower-left corner.
        m_texLeft = new Texture2D((int)m_maskLeft.rectTransform.sizeDelta.x, (int)m_maskLeft.rectTransform.sizeDelta.y, TextureFormat.RGBA32, false);
        m_maskLeft.sprite = Sprite.Create(m_texLeft, new Rect(0.0f, 0.0f, m_texLeft.width, m_texLeft.height), Vector2.zero);
        m_lastLeftPoint = Vector2.one * 999.0f;

        m_texRight = new Texture2D((int)m_maskRight.rectTransform.sizeDelta.x, (int)m_maskRight.rectTransform.sizeDelta.y, TextureFormat.RGBA32, false);
        m_maskRight.sprite = Sprite.Create(m_texRight, new Rect(0.0f, 0.0f, m_texRight.width, m_texRight.height), Vector2.zero);
        m_lastRightPoint = Vector2.one * 999.0f;

        // Each panel draws independently, so both can show the same prize.
        m_leftPrizeInfo = DataConfigMrg.Instance.lotteInfos[RandomPrize()];
        m_rightPrizeInfo = DataConfigMrg.Instance.lotteInfos[RandomPrize()];
        m_prizeLeftText.text = m_leftPrizeInfo.Name;
        m_prizeRightText.text = m_rightPrizeInfo.Name;
        m_prizeLeftBalloon.text = m_leftPrizeInfo.Name;
        m_prizeRightBalloon.text = m_rightPrizeInfo.Name;

        // Clearing the flags lets a reused card be scratched and collected again.
        m_bLeftCleared = false;
        m_bRightCleared = false;

        m_prizeLeftBalloon.transform.parent.gameObject.SetActive(false);
        m_prizeRightBalloon.transform.parent.gameObject.SetActive(false);

        m_buyButton.SetActive(false);
        m_okButton.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (m_onHideCB != null)
        {
            m_onHideCB();
        }
    }

    /// <summary>
    /// Forwards the stored hide callback, so the callback given to Init is passed on to the
    /// purchase call.
    /// </summary>
    public void OnBuyButtonClicked()
    {
        MainMenu.Instance.OnBuyLotteryTicket(null, m_onHideCB);
    }

    /// <summary>
    /// Weighted pick over the configured prizes. With ratios [3, 0, 2], the total is 5 and target
    /// falls in 0..4; targets 0 to 2 go below zero at index 0, and 3 or 4 reach index 2, since the
    /// zero-weight entry is skipped. If all ratios are zero, the method returns the fallback 0.
    /// </summary>
    int RandomPrize()
    {
        List<LotteInfo> lotteInfoList = DataConfigMrg.Instance.lotteInfos;
        int totalWeight = 0;
        for (int i = 0; i < lotteInfoList.Count; ++i)
        {
            totalWeight += lotteInfoList[i].Ratio;
        }

        int target = UnityEngine.Random.Range(0, totalWeight);
        for (int i = 0; i < lotteInfoList.Count; ++i)
        {
            if (lotteInfoList[i].Ratio == 0)
            {
                continue;
            }
            target -= lotteInfoList[i].Ratio;
            if (target < 0)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// Coin adds Slot to gold; Consume and ConsumeEX both add one to the consumable at index Slot;
    /// Background stores the index of the first zone the player's potion has not reached, or -1 if
    /// there is none. The profile is saved for every prize type, including unknown ones.
    /// </summary>
    void CollectLotte(LotteInfo lotteInfo)
    {
        switch (lotteInfo.PrizeType)
        {
            case LottePrizeType.Coin:
                {
                    LocalPlayerProfile.Instance.gameData.gold += lotteInfo.Slot;
                }
                break;

            case LottePrizeType.Consume:
                {
                    LocalPlayerProfile.Instance.gameData.consumeObjects[lotteInfo.Slot] += 1;
                }
                break;

            case LottePrizeType.ConsumeEX:
                {
                    LocalPlayerProfile.Instance.gameData.consumeObjects[lotteInfo.Slot] += 1;
                }
                break;

            case LottePrizeType.Background:
                // With PotionRequire values [0, 10, 30] and potion 12, the loop stops at index 2.
                List<ZoneParam> zoneInfos = DataConfigMrg.Instance.zoneParams;
                int unlockedIdx = -1;
                for (int i = 0; i < zoneInfos.Count; ++i)
                {
                    if (zoneInfos[i].PotionRequire > LocalPlayerProfile.Instance.gameData.potion)
                    {
                        unlockedIdx = i;
                        break;
                    }
                }
                LocalPlayerProfile.Instance.gameData.lotterUnlockedBackground = unlockedIdx;
                break;

            default:
                break;
        }

        LocalPlayerProfile.Instance.SaveCommonData();
    }

    public void OnScratchLeftBegin(BaseEventData e)
    {
        if (m_bLeftCleared)
        {
            return;
        }

        PointerEventData eventData = e as PointerEventData;
        Vector2 pos = eventData.position;
        // Turns the screen position into a world point through the main camera and then into the
        // mask's local space; the drag handler adds half the texture size to turn this into pixel
        // indices.
        Vector2 point = m_maskLeft.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(pos));
        m_lastLeftPoint = point;
    }

    bool m_bLeftCleared;
    public void OnScratchLeftDrag(BaseEventData e)
    {
        if (m_bLeftCleared)
        {
            return;
        }
        PointerEventData eventData = e as PointerEventData;
        Vector2 pos = eventData.position;
        Vector2 point = m_maskLeft.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(pos));
        Vector2 deltaPoint = point - m_lastLeftPoint;
        // A move shorter than 4 units is ignored without updating the last point, so small moves
        // add up until they pass that distance.
        if (deltaPoint.sqrMagnitude < 16.0f)
        {
            return;
        }

        float len = deltaPoint.magnitude;
        deltaPoint /= len;

        // A stroke up to 5 units long gets one stamp, and a longer one gets floor(len / 4) + 1.
        // For len 10 this gives 3 stamps with step (10 - 4) / 2 = 3; starting 2 units past the
        // last point, they land 2, 5 and 8 units along the stroke.
        int numClear = 1;
        if (len > 5)
        {
            numClear = (int)(len / 4) + 1;
        }
        float step = 0.0f;
        if (numClear > 1)
        {
            step = (len - 4) / (numClear - 1);
        }

        Vector2 beginPoint = m_lastLeftPoint + deltaPoint * 2.0f;
        m_lastLeftPoint = point;

        // Each stamp clears a 31 by 31 pixel square centred on the stamp, clipped to the texture
        // edges.
        int penSize = 15;
        for (int n = 0; n < numClear; ++n)
        {
            int rx = (int)(beginPoint.x + deltaPoint.x * n * step + m_texLeft.width / 2);
            int ry = (int)(beginPoint.y + deltaPoint.y * n * step + m_texLeft.height / 2);
            for (int i = -penSize; i <= penSize; ++i)
            {
                if (i + rx < 0 || i + rx >= m_texLeft.width)
                {
                    continue;
                }
                for (int j = -penSize; j <= penSize; ++j)
                {
                    if (j + ry < 0 || j + ry >= m_texLeft.height)
                    {
                        continue;
                    }
                    m_texLeft.SetPixel(i + rx, j + ry, Color.clear);
                }
            }
        }

        // Only the middle third of the rows is counted, but the total is compared with a quarter
        // of the whole area. For a 300 by 150 texture, the band has 15000 pixels and the threshold
        // is 11250, so 75 percent of the band must be clear.
        int nClearPixel = 0;
        for (int i = 0; i < m_texLeft.width; ++i)
        {
            for (int j = m_texLeft.height / 3; j < m_texLeft.height * 2 / 3; ++j)
            {
                if (m_texLeft.GetPixel(i, j) == Color.clear)
                {
                    nClearPixel++;
                }
            }
        }
        if (nClearPixel > m_texLeft.width * m_texLeft.height / 4)
        {
            // Setting the flag makes later drags return early, so this panel's prize is granted
            // once per Init.
            m_bLeftCleared = true;
            m_prizeLeftBalloon.transform.parent.gameObject.SetActive(true);
            CollectLotte(m_leftPrizeInfo);

            // The buttons stay hidden until the other panel has also been cleared.
            m_buyButton.SetActive(m_bLeftCleared && m_bRightCleared);
            m_okButton.SetActive(m_bLeftCleared && m_bRightCleared);
        }

        // Uploads this drag's pixel changes so the mask shows them.
        m_texLeft.Apply();
    }

    /// <summary>
    /// Same as OnScratchLeftBegin, but for the right mask and its last point.
    /// </summary>
    public void OnScratchRightBegin(BaseEventData e)
    {
        if (m_bRightCleared)
        {
            return;
        }

        PointerEventData eventData = e as PointerEventData;
        Vector2 pos = eventData.position;
        Vector2 point = m_maskRight.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(pos));
        m_lastRightPoint = point;
    }

    bool m_bRightCleared;
    /// <summary>
    /// Same stroke, stamping and threshold logic as OnScratchLeftDrag, applied to the right
    /// texture, last point and flag.
    /// </summary>
    public void OnScratchRightDrag(BaseEventData e)
    {
        if (m_bRightCleared)
        {
            return;
        }
        PointerEventData eventData = e as PointerEventData;
        Vector2 pos = eventData.position;
        Vector2 point = m_maskRight.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(pos));
        Vector2 deltaPoint = point - m_lastRightPoint;
        if (deltaPoint.sqrMagnitude < 16.0f)
        {
            return;
        }

        float len = deltaPoint.magnitude;
        deltaPoint /= len;

        int numClear = 1;
        if (len > 5)
        {
            numClear = (int)(len / 4) + 1;
        }
        float step = 0.0f;
        if (numClear > 1)
        {
            step = (len - 4) / (numClear - 1);
        }

        Vector2 beginPoint = m_lastRightPoint + deltaPoint * 2.0f;
        m_lastRightPoint = point;

        int penSize = 15;
        for (int n = 0; n < numClear; ++n)
        {
            int rx = (int)(beginPoint.x + deltaPoint.x * n * step + m_texRight.width / 2);
            int ry = (int)(beginPoint.y + deltaPoint.y * n * step + m_texRight.height / 2);
            for (int i = -penSize; i <= penSize; ++i)
            {
                if (i + rx < 0 || i + rx >= m_texRight.width)
                {
                    continue;
                }
                for (int j = -penSize; j <= penSize; ++j)
                {
                    if (j + ry < 0 || j + ry >= m_texRight.height)
                    {
                        continue;
                    }
                    m_texRight.SetPixel(i + rx, j + ry, Color.clear);
                }
            }
        }

        int nClearPixel = 0;
        for (int i = 0; i < m_texRight.width; ++i)
        {
            for (int j = m_texRight.height / 3; j < m_texRight.height * 2 / 3; ++j)
            {
                if (m_texRight.GetPixel(i, j) == Color.clear)
                {
                    nClearPixel++;
                }
            }
        }
        if (nClearPixel > m_texRight.width * m_texRight.height / 4)
        {
            // Set once, so the right prize is granted once per Init.
            m_bRightCleared = true;
            m_prizeRightBalloon.transform.parent.gameObject.SetActive(true);
            CollectLotte(m_rightPrizeInfo);

            // Whichever panel is cleared second reveals the buttons.
            m_buyButton.SetActive(m_bLeftCleared && m_bRightCleared);
            m_okButton.SetActive(m_bLeftCleared && m_bRightCleared);
        }

        m_texRight.Apply();
    }


    // Update is called once per frame
    void Update()
    {

    }
}
