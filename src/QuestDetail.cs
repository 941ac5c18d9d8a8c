using UnityEngine;
using Random = UnityEngine.Random;

public class QuestDetail
{
    public int id;             // ID of this quest
    public int level;          // level of this quest
    public int process;        // current value
    public int maxProcess;     // highest value to complete quest
    public int nb02;           // special value when issued (objective) for special type, quest_param eg.
    public int bg;             // special background for this type of quest
    public int setTypeValue;   /// for some special quest, we need a value to check (when done)

    public QuestDetail()
    {
        process = 0;
        // With maxProcess 1 and process 0, a new quest is not done and completes after one step.
        maxProcess = 1;
        nb02 = -1;
        bg = -1;
        setTypeValue = 0;
    }

    //using in to check done/ no done
    public bool IsDone()
    {
        return (process >= maxProcess);
    }

    /// <summary>
    /// i must index activeQuests. This copy and the profile's copy are both set, then saved at
    /// once.
    /// </summary>
    public void DoneQuest(int i)
    {
        process = maxProcess;
        LocalPlayerProfile.Instance.gameData.activeQuests[i].process = maxProcess;
        //save the game here. for offline user
        LocalPlayerProfile.Instance.SaveCommonData();
    }

    public int GetExpWhenDone()
    {
        if (!IsDone()) return 0;

        // For example, level 0 gives 5 and level 2 gives 15. An unfinished quest gives 0.
        return 5 * (level + 1);
    }
}
