using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one quest slot, with a skip state while in progress and a claim state once process reaches
/// maxProcess.
/// </summary>
public class QuestEntry : MonoBehaviour
{
    [SerializeField]
    private Image m_iconImage;
    [SerializeField]
    private TextMeshProUGUI m_descText;

    [SerializeField]
    private TextMeshProUGUI m_processTxt;
    [SerializeField]
    private GameObject skipObj;
    [SerializeField]
    private GameObject claimObj;
    [SerializeField]
    private Button SkipBtn;

    // Use this for initialization
    void Start()
    {
    }

    public void SetInfo(QuestDetail questDetail)
    {
        QuestInfo questInfo = null;
        if (questDetail != null)
        {
            questInfo = DataConfigMrg.Instance.FindQuestById(questDetail.id);
        }

        // On a missing quest only the text changes; buttons and icon keep their earlier state.
        if (questInfo == null)
        {
            m_descText.text = "NONE";
            return;
        }

        string QuestDescText;
        string QuestProcessText;

        QuestDescText = questInfo.FormatText;
        // %nb01 shows maxProcess, the target, not the current progress.
        QuestDescText = QuestDescText.Replace("%nb01", questDetail.maxProcess.ToString());
        QuestDescText = QuestDescText.Replace("%nb02", questDetail.nb02.ToString());
        QuestProcessText = string.Empty;

        if (questDetail.bg != -1)
        {
            QuestDescText = QuestDescText.Replace("%bg", DataConfigMrg.Instance.zoneParams[questDetail.bg].Name);
        }

        // Zero or negative progress shows the same skip state as in-progress.
        if (questDetail.process > 0)
        {
            // 퀘스트 진행중
            if (questDetail.process < questDetail.maxProcess)
            {
                skipObj.SetActive(true);
                claimObj.SetActive(false);
                SkipBtn.interactable = true;
                m_iconImage.gameObject.SetActive(false);
            }
            // 퀘스트 진행이 끝남. 보상받기 단계.
            else if(questDetail.process >= questDetail.maxProcess)
            {
                skipObj.SetActive(false);
                claimObj.SetActive(true);
                SkipBtn.interactable = false;
                m_iconImage.gameObject.SetActive(true);
            }
        }
        else
        {
            skipObj.SetActive(true);
            claimObj.SetActive(false);
            SkipBtn.interactable = true;
            m_iconImage.gameObject.SetActive(false);
        }

        // Shown as "process/maxProcess", e.g. "3/10"; process can be above max once done.
        QuestProcessText = string.Format("" + questDetail.process + "/" + questDetail.maxProcess);

        //text 세팅
        m_descText.text = QuestDescText;
        m_processTxt.text = QuestProcessText;
    }

    //버튼 클릭시 넘버가 0~2
    public void SkipMission(int indexQuestDetail)
    {
        // The loop only acts on the slot equal to indexQuestDetail; an out-of-range index does
        // nothing.
        QuestDetail[] _quests = LocalPlayerProfile.Instance.gameData.activeQuests;

        for (int i = 0; i < LocalPlayerProfile.Instance.gameData.activeQuests.Length; i++)
        {
            if (i == indexQuestDetail && _quests[i] != null)
            {
                if (!_quests[i].IsDone())
                {
                    _quests[i].DoneQuest(i);
                    // Show rebuilds every entry and may open the completion popup.
                    MissionScreen.Instance.Show();
                }
            }
        }
    }
}
