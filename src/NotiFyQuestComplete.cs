/*
 * Shows a quest-complete popup: it looks up the quest's text by Id, fills the %nb01 and %nb02
 * placeholders from the QuestDetail, and shows the Quest_Notify element.
 */
using DoozyUI;

using Simple_Utility_Template;

using UnityEngine;

public class NotiFyQuestComplete : MonoBehaviour
{

    [SerializeField]
    TMPro.TextMeshProUGUI contentQuest;

    public static NotiFyQuestComplete instance;
    private void Awake()
    {
        instance = this;
    }

    public void Show(QuestDetail questDetail)
    {
        QuestInfo questInfo = null;
        if (questDetail != null)
        {
            questInfo = DataConfigMrg.Instance.FindQuestById(questDetail.id);
        }
        // Requires a non-null questDetail whose Id the lookup resolves.
        string text = questInfo.FormatText;
        text = text.Replace("%nb01", questDetail.maxProcess.ToString());
        text = text.Replace("%nb02", questDetail.nb02.ToString());
        contentQuest.text = text;
        Debug.Log(text);
        UIManager.ShowUiElement("Quest_Notify", "MontersRun");
    }
}
