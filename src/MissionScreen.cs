using System;
using System.Collections.Generic;
using DoozyUI;
using Simple_Utility_Template;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the three active quest slots, the overall progress, and group completion.
/// </summary>
public class MissionScreen : Singleton_Template<MissionScreen>
{
    [SerializeField]
    private TextMeshProUGUI m_potionText;

    [SerializeField]
    private GameObject m_questEntryHolder;

    [SerializeField] private Button m_quitButton;
    [SerializeField] private Button m_collectButton;

    private int m_pendingExp;
    private float m_buttonDelay;
    private float m_claimDelay;

    [SerializeField]
    private Image m_nextPotionProcess;

    private List<QuestEntry> m_questEntries = new List<QuestEntry>();

    // Use this for initialization
    void Start()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // This fill is overwritten by the quest ratio a few lines later.
        m_nextPotionProcess.fillAmount = LocalPlayerProfile.Instance.gameData.nextPotionPercent*0.01f;

        m_potionText.text = string.Format("Progress {0}%",
            Mathf.RoundToInt(((float) CountQuestDone()/Mathf.Max(1, CountQuestMax()))*100));

        m_nextPotionProcess.fillAmount = (float) CountQuestDone()/Mathf.Max(1, CountQuestMax());

        // Entries are built once; later calls only refresh them.
        if (m_questEntries.Count < 3)
        {
            int numChildNeedCreate = 3 - m_questEntryHolder.transform.childCount;
            GameObject childObject = m_questEntryHolder.transform.GetChild(0).gameObject;

            for (int i = 0; i < numChildNeedCreate; ++i)
            {
                GameObject.Instantiate(childObject, m_questEntryHolder.transform);
            }

            for (int i = 0; i < 3; ++i)
            {
                QuestEntry questEntry =
                    m_questEntryHolder.transform.GetChild(i).GetComponent<QuestEntry>();
                questEntry.gameObject.SetActive(true);
                m_questEntries.Add(questEntry);
            }
        }

        m_pendingExp = 0;
        for (int i = 0; i < 3; ++i)
        {
            QuestDetail questDetail = LocalPlayerProfile.Instance.gameData.activeQuests[i];
            m_questEntries[i].SetInfo(questDetail);

            if (questDetail != null)
            {
                // Adds up the exp of every non-null quest, done or not.
                m_pendingExp += questDetail.GetExpWhenDone();
            }
        }

        // True when every slot is empty or done, including when all three are empty.
        if (DoneGroupQuest())
        {
            Debug.Log("asdasd");
            UIManager.ShowUiElement("QuestComplete_popup", "MontersRun");
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Claim()
    {
        m_collectButton.gameObject.SetActive(false);

        // The claim delay is only set here.
        m_claimDelay = 1.0f;
    }

    public void NewQuests()
    {
        UIManager.HideUiElement("QuestComplete_popup", "MontersRun");

        // Only finished slots are cleared, so GenerateQuest can fill the empty ones while
        // unfinished quests stay.
        for (int i = 0; i < 3; ++i)
        {
            QuestDetail questDetail = LocalPlayerProfile.Instance.gameData.activeQuests[i];
            if (questDetail != null && questDetail.IsDone())
            {
                LocalPlayerProfile.Instance.gameData.activeQuests[i] = null;
            }
        }

        LocalPlayerProfile.Instance.GenerateQuest();

        for (int i = 0; i < 3; ++i)
        {
            QuestDetail questDetail = LocalPlayerProfile.Instance.gameData.activeQuests[i];

            m_questEntries[i].SetInfo(questDetail);
        }
    }

    /// <summary>
    /// A null slot counts as complete.
    /// </summary>
    public bool DoneGroupQuest()
    {
        int doneCount = 0;

        QuestDetail[] quests = LocalPlayerProfile.Instance.gameData.activeQuests;
        for (int i = 0; i < quests.Length; i++)
        {
            if (quests[i] == null || quests[i].IsDone())
                doneCount++;
        }

        if (doneCount == quests.Length)
            return true;

        return false;
    }

    /// <summary>
    /// Builds new details at progress 0 for every quest in the group, so this only returns true
    /// when the group is empty or such details already count as done.
    /// </summary>
    public bool DoneGroupQuestById(int idGroup)
    {
        int doneCount = 0;

        List<QuestDetail> quests = new List<QuestDetail>();
        List<QuestInfo> listQuests = MissionScreen.Instance.GroupQuestByID(idGroup);

        for (int i = 0; i < listQuests.Count; i++)
        {
            QuestDetail questDetail = QuestMgr.Instance.GenerateDetailQuest(listQuests[i], 0);
            quests.Add(questDetail);
        }

        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i] == null || quests[i].IsDone())
                doneCount++;
        }

        if (doneCount == quests.Count)
            return true;

        return false;
    }

    //몇개의 Quest가 완료했는가    
    public int CountQuestDone()
    {
        int doneCount = 0;

        QuestDetail[] quests = LocalPlayerProfile.Instance.gameData.activeQuests;

        for (int i = 0; i < quests.Length; i++)
        {
            if (quests[i] != null && quests[i].IsDone())
                doneCount++;
        }

        return doneCount;
    }

    public int CountQuestMax()
    {
        int questCount = 0;

        QuestDetail[] quests = LocalPlayerProfile.Instance.gameData.activeQuests;

        for (int i = 0; i < quests.Length; i++)
        {
            if (quests[i] != null)
                questCount++;
        }

        return questCount;
    }

    public List<QuestInfo> GroupQuestByID(int idGroupQuest)
    {
        List<QuestInfo> questsInGroup = new List<QuestInfo>();
        List<QuestInfo> questInfos = DataConfigMrg.Instance.questConfigs;

        for (int i = 0; i < questInfos.Count; i++)
        {
            if (questInfos[i].IdGroup == idGroupQuest)
                questsInGroup.Add(questInfos[i]);
        }

        return questsInGroup;
    }

    // Once a claim's delay has passed, the done quests' exp fills the next potion (100 make one) and they are replaced.
    void Update()
    {
        if (m_claimDelay > 0 && (m_claimDelay -= Time.deltaTime) <= 0)
        {
            UserData data = LocalPlayerProfile.Instance.gameData;
            data.nextPotionPercent += m_pendingExp;
            data.potion += data.nextPotionPercent / 100;
            data.nextPotionPercent %= 100;
            NewQuests();
            m_collectButton.gameObject.SetActive(true);
            Show();
        }
    }
}
