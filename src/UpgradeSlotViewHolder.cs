/*
 * Binds one upgrade shop grid cell to its UpgradeSlot and handles that item's purchase.
 * CollectViews finds the child views once and wires the cell click. UpdateUpgradeItem rebinds the
 * cell whenever the adapter recycles it and recomputes whether the item is bought and whether it
 * is blocked. Clicking the cell fills the shared InfoInShop panel with the item's icon, name and
 * prerequisites, then asks the adapter to show the info panel. The adapter's buy button then calls
 * BuyUpgrade, which spends gold or gems and marks the item bought in the player profile.
 */
using frame8.ScrollRectItemsAdapter.Util.GridView;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using DoozyUI;
using System.Collections.Generic;


public class UpgradeSlotViewHolder :  CellViewsHolder
{
	private UpgradeSlot m_data;
    /// <summary>
    /// HasBoughtItem and HasBlock are recomputed by CheckUnlockUpgrade and read by the adapter to
    /// choose how the info panel's button looks.
    /// </summary>
    public bool HasBoughtItem;
    public bool HasBlock;

    private Button btnShowInfo;
    private Image icon;
    private TextMeshProUGUI txtName;
    private RectTransform lockUpgrade;

    private RectTransform selectBorder;
    private UIUpgradeShopScrollViewAdapter m_adapter;
    private GameObject arrowAnim;

    private MarketUpgradeEntry m_upgradeEntry;

    /// <summary>
    /// Upgrade configs are keyed by item index plus one, and each condition value minus one is a
    /// bought-flag index; e.g. a condition of value 3 requires boughtSkillUpgrades[2]. With no
    /// conditions the result is true.
    /// </summary>
    public bool CanUpgrade
    {
        get
        {
            ConditionUpgrade conditionUpgrade = UpgradeConfig.instance.FindUpgrade((TypeConditionIndex)(this.Data.itemIndex +1));
            List<TypeConditionIndex> conditions = conditionUpgrade.conditions;
            if (conditions.Count > 0)
            {
                for (int i = 0; i < conditions.Count; ++i)
                {
                    // A zero condition ends the list, as in CheckConditionInUpgrade.
                    if (conditions[i] == TypeConditionIndex.None) break;
                    bool isUnlock = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[(int)conditions[i] -1];
                    if (isUnlock == false)
                    {
                        return false;
                    }
                }
                return true;
            }
            return true;
        }
    }

    public UpgradeSlot Data {
        get {
            return m_data;
        }
        set {
            m_data = value;
        }
    }

    public override void CollectViews()
	{
        // Called only when references to views are still needed, but
        // repeated calls to GameObject.Find()/transform.Find()-like methods are to be avoided
        // (especially many times at the same frame, which may lead to stutters)
        base.CollectViews();

        var views = GetViews();
        // The cell root itself is the button, while its child views live under the "Views"
        // transform returned by GetViews.
        btnShowInfo = root.GetComponent<Button>();
        selectBorder = views.Find("select") as RectTransform;
        lockUpgrade = views.Find("lock") as RectTransform;
        icon = views.Find("icon").GetComponent<Image>();
        txtName = views.Find("lblName").GetComponent<TextMeshProUGUI>();

        arrowAnim = views.Find("arrowAnim").gameObject;
        

        // Border and lock start hidden; CheckUnlockUpgrade sets the lock again on each bind.
        selectBorder.gameObject.SetActive(false);
        lockUpgrade.gameObject.SetActive(false);
        // Setup on click event for all prefabs
        btnShowInfo.onClick.AddListener(ShowUpgradeInfo);
        m_upgradeEntry = root.GetComponent<MarketUpgradeEntry>();

    }

    public void UpdateUpgradeItem(UpgradeSlot data, UIUpgradeShopScrollViewAdapter scrollViewAdapter)
    {
        // Update the UI from the data model
        Data = data;
        // The adapter is stored on every bind; CheckUnlockUpgrade below uses it to look at the
        // previous cell and the current selection.
        this.m_adapter = scrollViewAdapter;
        txtName.text = data.name;
        icon.sprite = data.icon;
        // Arrow and border are reset before CheckUnlockUpgrade, because a recycled cell may still
        // show them from the item it held before.
        arrowAnim.SetActive(false);
        selectBorder.gameObject.SetActive(false);
        CheckUnlockUpgrade();

    }

    private void ShowArrowAnim()
    {
        arrowAnim.gameObject.SetActive(true);
        // Cells whose index is a multiple of four hide the arrow again right after it is shown.
        if(this.ItemIndex % 4 == 0)
        {
            arrowAnim.SetActive(false);
        }
    }
    private void CheckUnlockUpgrade()
    {
        int itemIdx = Data.itemIndex;
        MarketUpgradeInfo info  = DataConfigMrg.Instance.marketUpgradeInfos[itemIdx];
        bool unlock = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[itemIdx];

        // A free item is marked bought in the player profile as soon as it is bound, so it never
        // shows a lock.
        if(Data.currency == null)
        {
            LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[itemIdx] = true;
            unlock = true;
        }
        bool hasBlock = true;
        // An item whose index is a multiple of four is never blocked; any other item stays blocked
        // until the item before it is bought or free. E.g. item 5 is blocked until
        // boughtSkillUpgrades[4] is true, while item 4 is never blocked.
        if(itemIdx % 4 == 0)
        {
            hasBlock = false;

        } else {
            unlock = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[itemIdx];
            MarketUpgradeInfo prevInfo  = DataConfigMrg.Instance.marketUpgradeInfos[itemIdx - 1];
            // The previous holder is checked for null, so its free status counts only when the
            // adapter returns one.
            UpgradeSlotViewHolder prevSlot = m_adapter.GetCellViewsHolder(itemIdx - 1);
            if(LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[itemIdx - 1] == true || (prevSlot != null && prevSlot.Data.currency == null))
            {
                hasBlock = false;
            }
        }
        
        this.HasBoughtItem = unlock;
        this.HasBlock = hasBlock;

        lockUpgrade.gameObject.SetActive(!unlock);
        // On rebind the border follows the selected item index rather than the recycled cell, so
        // scrolling does not move it onto another item.
        if(m_adapter != null && m_adapter.currentSelectedSlot != null)
        {
            ShowSelectBorder(Data.itemIndex == m_adapter.currentSelectIndx);
        }
 
        if(unlock == false)
        {
            ShowArrowAnim();
        } 
        
    }
    private void ShowUpgradeInfo()
    {

        // Lock state is recomputed before the panel is filled, so the adapter reads current
        // HasBoughtItem and HasBlock values.
        CheckUnlockUpgrade();
        CheckConditionInUpgrade();
        if(m_adapter != null)
        {
            m_adapter.ShowUpgradeInfo(this);
        }

    }

    private void CheckConditionInUpgrade()
    {
        // InfoInShop keeps a landscape and a portrait copy of each field, so every value below is
        // written to both.
        ConditionUpgrade conditionUpgrade = UpgradeConfig.instance.FindUpgrade((TypeConditionIndex)(this.Data.itemIndex +1));
        List<TypeConditionIndex> conditions = conditionUpgrade.conditions;

        // Update icon current upgrade
        InfoInShop.instance.currentUpgrade_Landscape.sprite = Data.icon;
        InfoInShop.instance.currentUpgradeName_Landscape.text = Data.name;
        InfoInShop.instance.currentUpgrade_Portrail.sprite = Data.icon;
        InfoInShop.instance.currentUpgradeName_Portrail.text = Data.name;
        
        // active pre_upgrade?
        if(this.HasBlock == true)
        {
            InfoInShop.instance.titlePreUpgrade_Landscape.SetActive(true);
            InfoInShop.instance.titlePreUpgrade_Portrail.SetActive(true);
        } else {
            InfoInShop.instance.titlePreUpgrade_Landscape.SetActive(false);
            InfoInShop.instance.titlePreUpgrade_Portrail.SetActive(false);
        }

        // Update Condition upgrade
        
        List<Image> conditionImgs_Potrait = InfoInShop.instance.listConditionImg_Portrail;
        List<Image> conditionImgs_Landscape = InfoInShop.instance.listConditionImg_Landscape;
        // Condition image i shows the sprite and shop title of the i-th prerequisite; the image
        // and name lists must be at least as long as the condition list.
        if(conditions.Count <= 0)
        {
            for(int indx = 0; indx < conditionImgs_Landscape.Count; ++indx)
            {
                conditionImgs_Potrait[indx].gameObject.SetActive(false);
                conditionImgs_Landscape[indx].gameObject.SetActive(false);
            }
        } else {
            for(int i = 0; i < conditions.Count; ++i)
            {
                if(conditions[i] != TypeConditionIndex.None){
                    Sprite sprite = UpgradeConfig.instance.FindSpriteOfCondition(conditions[i]);
                    conditionImgs_Potrait[i].sprite = sprite;
                    conditionImgs_Landscape[i].sprite = sprite;
                    
                    // The prerequisite's display name is the title of the IAP object whose id is
                    // that upgrade's nameUpgrade.
                    string upgradeName = UpgradeConfig.instance.FindUpgrade(conditions[i]).nameUpgrade;
                    string textNameUpgrade = SIS.IAPManager.GetIAPObject(upgradeName).title;
                    InfoInShop.instance.nameCondition_Portrail[i].text = textNameUpgrade.ToString();
                    InfoInShop.instance.nameCondition_Landscape[i].text = textNameUpgrade.ToString();
                    conditionImgs_Landscape[i].gameObject.SetActive(true);
                    conditionImgs_Potrait[i].gameObject.SetActive(true);
                } else {
                    // At the first None entry every image is hidden and the loop stops.
                    for(int indx = 0; indx < conditionImgs_Landscape.Count; ++indx)
                    {
                        conditionImgs_Potrait[indx].gameObject.SetActive(false);
                        conditionImgs_Landscape[indx].gameObject.SetActive(false);
                    }
                    break;
                }
            }
            // Slots past this item's conditions are hidden, so a previous item's extra ones do
            // not stay.
            for(int indx = conditions.Count; indx < conditionImgs_Landscape.Count; ++indx)
            {
                conditionImgs_Potrait[indx].gameObject.SetActive(false);
                conditionImgs_Landscape[indx].gameObject.SetActive(false);
            }
        }
    }

    public void ShowSelectBorder(bool visible)
    {
        if(m_adapter != null && m_adapter.currentSelectedSlot!= null)
        if(visible)
        {
            Debug.LogError(m_adapter.currentSelectedSlot.Data.itemIndex);
        }
        // Whatever the selection state, the border's visibility follows the visible argument.
        selectBorder.gameObject.SetActive(visible);

        
    }

    public bool BuyUpgrade()
    {
        // Checks run in this order: prerequisites, already bought, then funds. Any failure returns
        // false before anything is deducted.
        ConditionUpgrade conditionUpgrade = UpgradeConfig.instance.FindUpgrade((TypeConditionIndex)(this.Data.itemIndex +1));
        List<TypeConditionIndex> conditions = conditionUpgrade.conditions;
        if(conditions.Count > 0)
        {
            for (int i = 0; i < conditions.Count; ++i)
            {
                if (conditions[i] == TypeConditionIndex.None) break;
                bool isUnlock = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[(int)conditions[i] - 1];
                if (isUnlock == false)
                {
                    return false;
                }
            }
        }
        if(LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[Data.itemIndex] == true)
        {
            return false;
        }
        MarketUpgradeInfo info = DataConfigMrg.Instance.marketUpgradeInfos[Data.itemIndex];
        // Without enough gold, the "Trigger_IAP" popup opens and a visible "Shop" popup gets
        // blockTouch set; without enough tokens, "Trigger_Token" opens. Either way nothing is
        // spent.
        if(Data.currency.name == "coins")
        {
            if(LocalPlayerProfile.Instance.gameData.gold < Data.currency.amount) {
                Debug.Log("TOOD: SHOW NOT ENOUGHT GOLD");
                BackBtnManager.instance.AddView("Trigger_IAP");
                UIManager.ShowUiElement("Trigger_IAP", "MontersRun");
                UIElement shopPopup = UIManager.GetUiElements("Shop", "MontersRun")[0];
                bool activeShop = shopPopup.isVisible;
                if(activeShop)
                {
                    shopPopup.GetComponent<UIShop>().blockTouch = true;
                }
                return false;
            } else {
                LocalPlayerProfile.Instance.gameData.gold -= Data.currency.amount;
            }
        } else if (Data.currency.name == "token"){
            
            if(LocalPlayerProfile.Instance.gameData.gem < Data.currency.amount) {
                UIManager.ShowUiElement("Trigger_Token", "MontersRun");
                BackBtnManager.instance.AddView("Trigger_Token");
                return false;
            } else {
                LocalPlayerProfile.Instance.gameData.gem -= Data.currency.amount;
            }
        }
        // The info panel leaves the back-button stack now that the purchase has gone through.
        BackBtnManager.instance.RemoveView("Shop_panel_info");
        
        // Upgrade finish
        HasBlock = false;
        HasBoughtItem = true;
        // The bought flag is written before ShowUpgradeInfo runs, so its CheckUnlockUpgrade sees
        // the item as bought.
        LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[Data.itemIndex] = true;
        QuestMgr.Instance.SignalAction("market_buy");
        // This refreshes the shared info panel through the adapter, which shows the panel again
        // before the lines below hide it.
        ShowUpgradeInfo();
        if(m_adapter != null)
        {
            m_adapter.panelUpgradeInfo.Hide(false);
        }
        return true;
    }

    protected override RectTransform GetViews()
    {
       return root.Find("Views") as RectTransform;
    }
}
