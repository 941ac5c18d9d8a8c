/*
 * Drives one recycled grid cell of the hat shop. CollectViews caches the cell's child views once
 * and wires its buttons. UpdateHat then binds a HatSlot model and picks the unlock view from the
 * price's currency name. The buy, ad, equip and unequip handlers read and write the player profile
 * arrays ownedHats, equippedHats and watchAdsTimeOfHat at hatIndex. TryHat previews the hat on a
 * Spine skeleton found by the name "ZombieGraphic" and moves a selection border through a static
 * field shared by every cell. CollectViews must run before UpdateHat, and UpdateHat before any
 * click handler, because the handlers read Data and hatIndex.
 */
using UnityEngine;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using TMPro;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class HatSlotViewHolder : CellViewsHolder {
    Image iconHat;
    RectTransform lockIcon, lockAds, lockMission;
    Button btnBuyUseCoins, btnBuyUseToken, btnBuyUseAds;
    TextMeshProUGUI txtCoinsPrice, txtTokenPrice, txtAdsPrice;
    Button btnEquip, btnUnequip, btnTryHat;
    RectTransform countAds, countMission;

    TextMeshProUGUI txtCountAds, txtCountMission;

    GameObject selectBorder;
    string hatID;
    int hatIndex;
    /// <summary>
    /// The model last bound by UpdateHat. It and hatIndex tell each click handler which hat the
    /// cell shows at click time, not when the listener was added.
    /// </summary>
    HatSlot Data;
    int currentAdWatchs;
    SkeletonGraphic zombieGraphic;
    /// <summary>
    /// Looks up every child by name under GetViews(). If a child is missing, Find returns null and
    /// the GetComponent call after it throws, so the prefab must contain all of these names.
    /// </summary>
    public override void CollectViews() {
        base.CollectViews();
        var views = GetViews();
        
        // The Views root itself carries a Button, so a tap anywhere on the cell that is not on a
        // child button previews the hat.
        btnTryHat = views.GetComponent<Button>();
        iconHat = views.Find("icon").GetComponent<Image>();
        lockIcon = views.Find("lock") as RectTransform;
        lockAds = views.Find("lockAds") as RectTransform;
        lockMission = views.Find("lockMission") as RectTransform;
        btnBuyUseCoins = views.Find("btn_unlock_coins").GetComponent<Button>();
        btnBuyUseToken = views.Find("btn_unlock_token").GetComponent<Button>();
        btnBuyUseAds = views.Find("btn_unlock_ads").GetComponent<Button>();

        btnEquip = views.Find("btn_equip").GetComponent<Button>();
        btnUnequip = views.Find("btn_unequip").GetComponent<Button>();
        txtCoinsPrice = btnBuyUseCoins.GetComponentInChildren<TextMeshProUGUI>();
        txtTokenPrice = btnBuyUseToken.GetComponentInChildren<TextMeshProUGUI>();
        txtAdsPrice = btnBuyUseToken.GetComponentInChildren<TextMeshProUGUI>();

        countAds = views.Find("countAds") as RectTransform;
        countMission = views.Find("countMission") as RectTransform;

        selectBorder = views.Find("select").gameObject;

        txtCountAds = countAds.GetComponentInChildren<TextMeshProUGUI>();
        txtCountMission = countMission.GetComponentInChildren<TextMeshProUGUI>();

        // All overlays and buttons start hidden; the Check method chosen in UpdateHat switches on
        // only the ones that apply.
        lockIcon.gameObject.SetActive(false);
        lockAds.gameObject.SetActive(false);
        lockMission.gameObject.SetActive(false);
        btnBuyUseCoins.gameObject.SetActive(false);
        btnBuyUseToken.gameObject.SetActive(false);
        btnBuyUseAds.gameObject.SetActive(false);
        btnEquip.gameObject.SetActive(false);
        btnUnequip.gameObject.SetActive(false);
        countAds.gameObject.SetActive(false);
        countMission.gameObject.SetActive(false);
        // Listeners are added here and not in UpdateHat, so rebinding a recycled cell adds no
        // further listeners.
        btnBuyUseCoins.onClick.AddListener(BuyHatUseCoin);
        btnBuyUseToken.onClick.AddListener(BuyHatUseToken);
        btnBuyUseAds.onClick.AddListener(BuyHatUseAds);
        btnTryHat.onClick.AddListener(TryHat);
        btnEquip.onClick.AddListener(EquipHat);
        btnUnequip.onClick.AddListener(UnequipHat);
        // GameObject.Find returns only an active object, so the avatar must be active when the
        // cell is created or this line throws.
        zombieGraphic = GameObject.Find("ZombieGraphic").GetComponent<SkeletonGraphic>();

        // Clears the worn hat id and sets alpha 0 on slots Hat_1 to Hat_12, so no hat shows on the
        // avatar until TryHat sets one slot visible again.
        zombieGraphic.GetComponent<UIZombieHatAvatar>().WearingHatId = string.Empty;
        for (int i = 0; i < 12;i++) {
            string hatSlotName = "Hat_" + (i+1).ToString();
            Spine.Slot slot = zombieGraphic.Skeleton.FindSlot(hatSlotName);
            if (slot != null) {
                slot.A = 0;
            }
        }
    }

    /// <summary>
    /// Static, so one instance is shared by every HatSlotViewHolder in every adapter; it remembers
    /// which cell shows the selection border so TryHat can clear it.
    /// </summary>
    static HatSlotViewHolder currentSelectedHat = null;
    /// <summary>
    /// Cells are recycled, so each call first hides every overlay and button, as CollectViews
    /// does, and the Check method then switches on those of the current currency. Data and
    /// hatIndex must be set before the Check methods run, because those methods and the button
    /// handlers read them. An unrecognised currency name leaves the unlock views hidden.
    /// </summary>
    public void UpdateHat(HatSlot data) {
        selectBorder.SetActive(false);
        foreach (Component view in new Component[] { lockIcon, lockAds, lockMission, btnBuyUseCoins, btnBuyUseToken, btnBuyUseAds, btnEquip, btnUnequip, countAds, countMission })
            view.gameObject.SetActive(false);
        iconHat.sprite = data.hatSprite;
        hatIndex = data.hatIndex;
        Data = data;
        // The string must match exactly; for example "Coins" matches no case and leaves every
        // unlock view hidden.
        switch (data.currency.name) {
            case "coins":
                CheckUnlockHatByGold(data);                
                break;
            case "token":
                CheckUnlockHatByToken(data);
                break;
            case "ads":
                CheckUnlockHatByAds(data);
                break;
            case "mission":
                CheckUnlockHatByMission(data);
                break;
        }
    }

    /// <summary>
    /// Shows the lock while the hat is not owned. Once it is owned, exactly one of Equip or Unequip
    /// shows, chosen by equippedHats. The coin button shows in both cases; BuyHatUseCoin returns at
    /// once for an owned hat.
    /// </summary>
    void CheckUnlockHatByGold(HatSlot slot) {
        lockIcon.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex]);
        if (!lockIcon.gameObject.activeSelf) {
            btnEquip.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
            btnUnequip.gameObject.SetActive(LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
        }
        else {
            btnEquip.gameObject.SetActive(false);
            btnUnequip.gameObject.SetActive(false);
        }
        btnBuyUseCoins.gameObject.SetActive(true);
        // Formats with the en-US culture so the digit grouping does not depend on the device
        // locale, e.g. 12500 becomes "12,500".
        txtCoinsPrice.text = slot.currency.amount.ToString("N0", new System.Globalization.CultureInfo("en-US"));
    }

    /// <summary>
    /// Same rules as CheckUnlockHatByGold, but for the token button and price.
    /// </summary>
    void CheckUnlockHatByToken(HatSlot slot) {
        lockIcon.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex]);
        if (!lockIcon.gameObject.activeSelf) {
            btnEquip.gameObject.SetActive(!LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
            btnUnequip.gameObject.SetActive(LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]);
        }
        else {
            btnEquip.gameObject.SetActive(false);
            btnUnequip.gameObject.SetActive(false);
        }
        btnBuyUseToken.gameObject.SetActive(true);
        txtTokenPrice.text = slot.currency.amount.ToString("N0", new System.Globalization.CultureInfo("en-US"));
    }    

    /// <summary>
    /// currency.amount is used here as a quest group id and not as a price. A finished group marks
    /// the hat owned in the profile while the cell is being bound.
    /// </summary>
    void CheckUnlockHatByMission(HatSlot slot) {
        bool done = MissionScreen.Instance.DoneGroupQuestById(slot.currency.amount);
        // Counts the quests in the group that are not yet done; e.g. a group of 5 with 2 done
        // gives 3, which is the number shown on the lock.
        var toGo = MissionScreen.Instance.GroupQuestByID(slot.currency.amount).FindAll(quest => !QuestMgr.Instance.GenerateDetailQuest(quest, 0).IsDone()).Count;
        if (done) {
            LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
            btnEquip.gameObject.SetActive(true);
        }
        else {
            txtCountMission.text = toGo.ToString();
            lockMission.gameObject.SetActive(true);
            countMission.gameObject.SetActive(true);
        }
        
    }

    /// <summary>
    /// The counter shows the ads still needed: with amount 3 and 1 watched it reads "2". Reaching
    /// the amount, or already owning the hat, hides the ad lock and shows Equip or Unequip instead.
    /// </summary>
    void CheckUnlockHatByAds(HatSlot data) {
        int currentAdWatch = LocalPlayerProfile.Instance.gameData.commonData.watchAdsTimeOfHat[hatIndex];
        // Pulses the counter to twice its size over 0.2 s and back over another 0.2 s on each
        // bind, including the rebind after each watched ad.
        LeanTween.scale(txtCountAds.rectTransform, new Vector3(2f, 2f, 1f), 0.2f).setOnComplete(delegate
        {
            LeanTween.scale(txtCountAds.rectTransform, new Vector3(1f, 1f, 1f), 0.2f);
        });
        txtCountAds.text = (data.currency.amount - currentAdWatch).ToString();
        if (currentAdWatch >= data.currency.amount || LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex]) {
            btnBuyUseAds.gameObject.SetActive(false);
            lockAds.gameObject.SetActive(false);
            txtCountAds.transform.parent.gameObject.SetActive(false);
            if (LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex]) {
                btnUnequip.gameObject.SetActive(true);
                btnEquip.gameObject.SetActive(false);
            }
            else {
                btnEquip.gameObject.SetActive(true);
                btnUnequip.gameObject.SetActive(false);
            }
        }
        else {
            lockAds.gameObject.SetActive(true);
            countAds.gameObject.SetActive(true);
            btnUnequip.gameObject.SetActive(false);
            btnEquip.gameObject.SetActive(false);
            btnBuyUseAds.gameObject.SetActive(true);
            txtCountAds.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The listener is attached on every cell, so the ownership and currency checks keep it from
    /// buying an owned hat or a hat priced in another currency.
    /// </summary>
    void BuyHatUseCoin() {
        if (LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex]) return;
        if (Data.currency.name == "coins") {
            // With too little gold, the purchase view is opened and registered with BackBtnManager
            // so the back button can close it; no purchase is made.
            if (LocalPlayerProfile.Instance.gameData.gold < Data.currency.amount) {
                DoozyUI.UIManager.ShowUiElement("Trigger_IAP", "MontersRun");
                BackBtnManager.instance.AddView("Trigger_IAP");
            }
            else {
                UIPopupToast.Instance.ShowConfirmPopup("Do you want to buy this hat with " + Data.currency.amount.ToString("N0", new System.Globalization.CultureInfo("en-US")) + " coins?", delegate 
                {
                    LocalPlayerProfile.Instance.gameData.gold -= Data.currency.amount;
                    LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
                    lockIcon.gameObject.SetActive(false);
                    QuestMgr.Instance.SignalAction("market_buy");
                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_HAT_USING_COIN, Data.currency.amount, BonusType.None);
                    EquipHat();
                }, null);
            }
        }
        else {
            return;
        }
    }

    /// <summary>
    /// Same flow as BuyHatUseCoin, but it checks and spends gem against the token price.
    /// </summary>
    void BuyHatUseToken() {
        if (LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex]) return;
        if (Data.currency.name == "token") {
            if (LocalPlayerProfile.Instance.gameData.gem < Data.currency.amount) {
                DoozyUI.UIManager.ShowUiElement("Trigger_Token", "MontersRun");
                BackBtnManager.instance.AddView("Trigger_Token");
            }
            else {
                UIPopupToast.Instance.ShowConfirmPopup("Do you want to buy this hat with " + Data.currency.amount.ToString("N0", new System.Globalization.CultureInfo("en-US")) + " tokens?", delegate 
                {
                    LocalPlayerProfile.Instance.gameData.gem -= Data.currency.amount;
                    LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
                    lockIcon.gameObject.SetActive(false);
                    QuestMgr.Instance.SignalAction("market_buy");
                    LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_HAT_USING_TOKEN, Data.currency.amount, BonusType.None);
                    EquipHat();
                }, null);
            }
        }
        else {
            return;
        }
    }

    /// <summary>
    /// Each completed reward ad adds one view for this hat. Reaching the price marks the hat owned;
    /// e.g. with a price of 3, the views go from 2 to 3 and the hat unlocks. The cell is then
    /// rebound to update the counter and buttons before the common data is saved.
    /// </summary>
    void BuyHatUseAds() {
        IRONSOURCE_PACKER.IronSourceEventHandler.Instance.ShowRewardAd(null, (reward) => {
            LocalPlayerProfile.Instance.gameData.commonData.watchAdsTimeOfHat[hatIndex] += 1;
            if (LocalPlayerProfile.Instance.gameData.commonData.watchAdsTimeOfHat[hatIndex] >= Data.currency.amount) {
                LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex] = true;
                LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_BUY_HAT_USING_ADS);
            }
            CheckUnlockHatByAds(Data);
            LocalPlayerProfile.Instance.SaveCommonData(false);
        });
    }

    /// <summary>
    /// Refuses unowned hats. It marks the hat equipped, swaps the buttons, previews the hat through
    /// TryHat and passes the hat id to Gameplay.
    /// </summary>
    void EquipHat() {
        if (!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex])
            return;
        LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex] = true;
        btnUnequip.gameObject.SetActive(true);
        btnEquip.gameObject.SetActive(false);
        TryHat();
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_EQUIP_HAT);
        Gameplay.Instance.AddHatFromShop(Data.hatID);
    }
    /// <summary>
    /// The mirror of EquipHat: it clears the equipped flag and removes the hat id from Gameplay,
    /// but leaves the avatar preview as it is.
    /// </summary>
    void UnequipHat() {
        if (!LocalPlayerProfile.Instance.gameData.ownedHats[hatIndex])
            return;
        LocalPlayerProfile.Instance.gameData.equippedHats[hatIndex] = false;
        btnEquip.gameObject.SetActive(true);
        btnUnequip.gameObject.SetActive(false);
        LocalStatisticsTracker.Instance.TriggerAction(LocalStatisticsTracker.COLLECT_ACTION.SHOP_UNEQUIP_HAT);
        Gameplay.Instance.RemoveHatFromShop(Data.hatID);
    }



    void TryHat() {
        // If the cached avatar is inactive, the lookup is repeated so that an active object with
        // that name is used, and its hat slots are reset as in CollectViews.
        if (!zombieGraphic.gameObject.activeSelf) {
            zombieGraphic = GameObject.Find("ZombieGraphic").GetComponent<SkeletonGraphic>();
            zombieGraphic.GetComponent<UIZombieHatAvatar>().WearingHatId = string.Empty;
            for (int i = 0; i < 12; i++) {
                string hatSlotName = "Hat_" + (i + 1).ToString();
                Spine.Slot slot = zombieGraphic.Skeleton.FindSlot(hatSlotName);
                if (slot != null) {
                    slot.A = 0;
                }
            }
        }
        var zombieId = zombieGraphic.GetComponent<UIZombieHatAvatar>().ZombieId;
        // The slot name comes from the avatar's ZombieId; e.g. ZombieId 4 gives "Hat_4", which is
        // made visible with the attachment named by the hat id.
        string hatslot = "Hat_" + zombieId;
        Spine.Slot zombieSlot = zombieGraphic.Skeleton.FindSlot(hatslot);

        // The worn id is set even when the skeleton has no matching slot, in which case nothing
        // changes visually.
        zombieGraphic.GetComponent<UIZombieHatAvatar>().WearingHatId = Data.hatID;

        if (zombieSlot != null) {
            zombieSlot.A = 1;
            Spine.Attachment attachment = zombieGraphic.Skeleton.GetAttachment(hatslot, Data.hatID);
            zombieSlot.Attachment = attachment;
        }

        if (currentSelectedHat != null) {
            currentSelectedHat.selectBorder.SetActive(false);
        }
        selectBorder.SetActive(true);
        currentSelectedHat = this;
    }



    /// <summary>
    /// The cell's views live under a child named "Views" of the cell root.
    /// </summary>
    protected override RectTransform GetViews()
    {
        return root.Find("Views") as RectTransform;
    }
}
