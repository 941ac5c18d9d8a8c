/*
 * Runs a gift chest popup that draws one buff at random by weight, shows its sprite and grants it
 * when claimed. Start turns the weights into running totals and InitGiftPack draws against them,
 * so Start must run first. ClaimBoost adds one of the drawn buff to the player's consumable
 * counts, or two after a rewarded ad, then tweens the reward sprites down and hides the chest UI.
 * randomPrizeIdx carries the draw between the two calls and indexes both buffSprites and
 * consumeObjects.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChest : MonoBehaviour
{
    public Sprite[] buffSprites;

    [SerializeField]
    private Image buffSprite;

    [SerializeField]
    private Image buffRewardSprite1;
    [SerializeField]
    private Image buffRewardSprite2;

    [SerializeField]
    private Button btnOpen, btnClaim, btnClaimX2;

    public bool isOpen = false;

    private enum BUFF_RATIO
    {
        PACK_OF_CIVILLIAN = 0,
        DOUBLE_ZOMBIE = 0,
        BONUS_PLUS_SECOND = 100,
        COINS_BOMB = 0,
        COINS_CAR = 0
    };

    /// <summary>
    /// Weight per buff, in buffSprites order; only the third entry has weight, so it is the only
    /// one that can be drawn.
    /// </summary>
    int[] RatioPrizeList = new int[] { 0, 0, 100, 0, 0 };
    int[] RatioPrizeSum = new int[5];
    public static UIChest instance;
    int randomPrizeIdx;
    public System.Action callback;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Running totals: with the weights shown this gives 0, 0, 100, 100, 100.
        RatioPrizeSum[0] = RatioPrizeList[0];
        for ( int i = 1; i < 5; i++)
        {
            RatioPrizeSum[i] = RatioPrizeSum[i-1] + RatioPrizeList[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void InitGiftPack()
    {
        isOpen = false;

        buffRewardSprite1.gameObject.SetActive(false);
        buffRewardSprite2.gameObject.SetActive(false);

        int randomPrize = Gamelogic.Extensions.GLRandom.Range(1, RatioPrizeSum[4]);
        int i = 0;
        // Stops at the first running total not below the draw; for a draw of 37 the totals 0 and 0
        // pass and index 2 stops it. The loop has no bound, so the draw must not exceed the last
        // total.
        for (i = 0; randomPrize > RatioPrizeSum[i]; i++)
        {

        }
        buffSprite.sprite = buffSprites[i];
        buffRewardSprite1.sprite = buffSprites[i];
        buffRewardSprite2.sprite = buffSprites[i];


        // Both reward copies start on the chest icon so the claim tweens move outward from it.
        buffRewardSprite1.rectTransform.anchoredPosition = buffSprite.rectTransform.anchoredPosition;
        buffRewardSprite2.rectTransform.anchoredPosition = buffSprite.rectTransform.anchoredPosition;
        randomPrizeIdx = i;

        btnOpen.gameObject.SetActive(true);
        btnClaim.GetComponent<DoozyUI.UIElement>().Hide(true);
        btnClaimX2.GetComponent<DoozyUI.UIElement>().Hide(true);
    }

    public void ClaimBoost (bool x2)
    {
        btnClaim.GetComponent<DoozyUI.UIElement>().Hide(true);
        btnClaimX2.GetComponent<DoozyUI.UIElement>().Hide(true);
        if ( x2 == true)
        {
            IRONSOURCE_PACKER.Singleton_Template<IRONSOURCE_PACKER.IronSourceEventHandler>.Instance.ShowRewardAd (null,
                (reward) =>
                {
                    LocalPlayerProfile.Instance.gameData.consumeObjects[randomPrizeIdx] += 2;

                    buffRewardSprite1.gameObject.SetActive(true);
                    buffRewardSprite2.gameObject.SetActive(true);

                    Vector2 pos1 = buffRewardSprite1.rectTransform.anchoredPosition;

                    float imgWidth = buffRewardSprite1.rectTransform.sizeDelta.x;

                    float dis = 50;
                    Vector2 center =  new Vector2(pos1.x, pos1.y);
                    center.y -= 200;
                    // Sends the copies 200 down and one width plus 50 to each side; a 100-wide
                    // image ends 150 left and 150 right of its start.
                    center.x -= imgWidth + dis;
                    LeanTween.move(buffRewardSprite1.rectTransform, center, 0.5f).setOnComplete(()=>
                    {
                        DoozyUI.UIManager.HideUiElement("Chest", "MontersRun");
                    });


                    Vector2 center2 = new Vector2(pos1.x, pos1.y);
                    center2.y -= 200;
                    center2.x += imgWidth + dis;
                    LeanTween.move(buffRewardSprite2.rectTransform, center2, 0.5f);;
                }
            );
        }
        else
        {
            LocalPlayerProfile.Instance.gameData.consumeObjects[randomPrizeIdx] += 1;
            DoozyUI.UIManager.HideUiElement("Chest_open", "MontersRun");
            buffRewardSprite1.gameObject.SetActive(true);

            Vector2 pos1 = buffRewardSprite1.rectTransform.anchoredPosition;
            pos1.y -= 200;
            LeanTween.move(buffRewardSprite1.rectTransform, pos1, 0.5f).setOnComplete(() =>
            {
                DoozyUI.UIManager.HideUiElement("Chest", "MontersRun");
            });
        }

        // Set when this call returns, not from inside the ad callback.
        BackBtnManager.instance.canBackBtn = true;
    }

    public void OpenState()
    {
        isOpen = true;
    }
}
