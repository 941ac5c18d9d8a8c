/*
 * Sets up the IAP shop panel. Start sizes the grid cells to half the container minus spacing, so
 * cells sit two per row and two per column; e.g. an 800x600 container with 20x20 spacing gives
 * 380x280 cells. InitIAP styles each IAPItem child by its order, using btnSprite and textColor at
 * the same index. It turns the fourth item into a reward-ad button that grants 50 gold.
 */
using UnityEngine;
using SIS;
using TMPro;
using UnityEngine.UI;
using IRONSOURCE_PACKER;

public class UIIAP : MonoBehaviour {

    public enum IAP_PACK {
        coins = 0,
        coin_pack,
        no_ads,
        coin_ads
    }

    public Color[] textColor;
    public Sprite[] btnSprite;
    public FixFortune orient;
    public GridLayoutGroup gridLayoutGroup;
    Vector2 curSize = Vector2.zero;

    void Start() {
        curSize = gridLayoutGroup.GetComponent<RectTransform>().sizeDelta;
        gridLayoutGroup.cellSize = new Vector2(curSize.x * 0.5f - gridLayoutGroup.spacing.x, curSize.y * 0.5f - gridLayoutGroup.spacing.y);
    }

    public void InitIAP() {
        IAPItem[] items = GetComponentsInChildren<IAPItem>();
        // Sprites and colors are read by child position, so both arrays need at least as many
        // entries as there are IAPItem children.
        if (btnSprite.Length > 0 && items.Length > 0) {
            for (int j = 0; j < items.Length; j++) {
                items[j].buyButton.GetComponent<Image>().sprite = btnSprite[j];
                items[j].title.color = textColor[j];
                if (j == 3) {
                    items[j].price[0].gameObject.SetActive(false);
                }
            }
        }
        // The listener is added on every call to InitIAP. After a completed ad, the first "Reward"
        // view is loaded with a 50 gold reward and then shown.
        items[3].buyButton.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            IronSourceEventHandler.Instance.ShowRewardAd(null, (reward) => {
                var fortune = new FortuneReward();
                fortune.reward = 50;
                fortune.typeFortune = TypeFortuneReward.Gold;
                DoozyUI.UIManager.GetUiElements("Reward", "MontersRun")[0].GetComponent<UITokenReward>().InitReward(fortune);
                DoozyUI.UIManager.ShowUiElement("Reward", "MontersRun");
            });
        });
    }

    public void BuyCoinPack(int id) {
        switch ((IAP_PACK)id) {
            case IAP_PACK.coins:
                break;
            case IAP_PACK.coin_pack:
                break;
            case IAP_PACK.no_ads:
                break;
            case IAP_PACK.coin_ads:
                break;
        }
    }
}
