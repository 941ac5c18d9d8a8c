/*
 * Switches a shop info area between an upgrade panel, a mission panel and an upgrade-condition
 * panel, hiding the others. ShowInfo picks the view from the shop type. The mission view fills
 * quest entries from the quests that MissionScreen groups under the given id, with details built
 * by QuestMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Simple_Utility_Template;

public class InfoInShop : MonoBehaviour
{
    public static InfoInShop instance;
    [Header("Upgrade")]
    public GameObject panel_Upgrade_Portrail;
    public GameObject panel_Upgrade_Landscape;

    [Header("Misson")]
    public GameObject panel_Mission;
    public QuestEntry[] questEntries;

    [Header("Condition Upgrade")]
    public GameObject panel_ConditionUpgrade_Portrail;
    public GameObject panel_ConditionUpgrade_Landscape;
    public Image currentUpgrade_Portrail;
    public Image currentUpgrade_Landscape;
    public TextMeshProUGUI currentUpgradeName_Portrail;
    public TextMeshProUGUI currentUpgradeName_Landscape;
    public List<Image> listConditionImg_Portrail;
    public List<Image> listConditionImg_Landscape;
    public List<TextMeshProUGUI> nameCondition_Portrail;
    public List<TextMeshProUGUI> nameCondition_Landscape;
    public GameObject titlePreUpgrade_Portrail;
    public GameObject titlePreUpgrade_Landscape;

    private void Awake()
    {
        instance = this;
    }

    public void ShowInfo(TypeShop typeHat, int idHat)
    {
        // Any type not listed falls to default and changes nothing.
        switch (typeHat)
        {
            case (TypeShop.Upgrade):
                ShowUpgrade(idHat);
                return;
            case (TypeShop.Mission):
                ShowMission(idHat);
                return;
            case (TypeShop.ConditionUpgrade):
                ShowCondition();
                return;
            default:
                break;
        }
    }

    void ShowMission(int idHat)
    {
        panel_Mission.SetActive(true);
        // The mission view has a single panel, while the upgrade and condition views each switch a
        // portrait and a landscape panel together.
        panel_Upgrade_Portrail.SetActive(false);
        panel_Upgrade_Landscape.SetActive(false);
        panel_ConditionUpgrade_Portrail.SetActive(false);
        panel_ConditionUpgrade_Landscape.SetActive(false);

        List<QuestDetail> questDetails = new List<QuestDetail>();

        List<QuestInfo> listQuest = MissionScreen.Instance.GroupQuestByID(idHat);

        for (int i = 0; i < listQuest.Count; i++)
        {
            // Every quest's details are built with 0 as the second argument.
            QuestDetail detail =  QuestMgr.Instance.GenerateDetailQuest(listQuest[i], 0);
            questDetails.Add(detail);
        }

        // questEntries must hold at least as many entries as the group has quests. Entries past
        // that count keep whatever they showed before.
        for (int i = 0; i < listQuest.Count; i++)
        {
            questEntries[i].SetInfo(questDetails[i]);
        }
        
    }

    /// <summary>
    /// The id is not used here; only panel visibility changes.
    /// </summary>
    void ShowUpgrade(int idHat)
    {
        panel_Mission.SetActive(false);
        panel_Upgrade_Portrail.SetActive(true);
        panel_Upgrade_Landscape.SetActive(true);
        panel_ConditionUpgrade_Portrail.SetActive(false);
        panel_ConditionUpgrade_Landscape.SetActive(false);
    }

    void ShowCondition()
    {
        panel_Mission.SetActive(false);
        panel_Upgrade_Portrail.SetActive(false);
        panel_Upgrade_Landscape.SetActive(false);
        panel_ConditionUpgrade_Portrail.SetActive(true);
        panel_ConditionUpgrade_Landscape.SetActive(true);
    }
}
