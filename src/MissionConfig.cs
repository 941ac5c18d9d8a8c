/*
 * Loads mission definitions from the "config_quests" CSV resource into Mission objects, then
 * chains the startup steps. Once parsing finishes, MissionDataManager initialises its data, and
 * one second later MissionManager resets the day and shows missions. MissionLst copies the loaded
 * list into save data, so MissionConfig.instance must already be loaded when a MissionLst is
 * constructed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionConfig : MonoBehaviour
{
    public static MissionConfig instance;
    public List<Mission> missions = new List<Mission>();
    private void Awake()
    {
        instance = this;
        // Parsing runs synchronously, so this callback fires before Awake returns.
        InitMissionConfig(() =>
        {
            MissionDataManager data = MissionDataManager.Instance;
            if (data == null)
            {
                Debug.LogError("Ko tim thay mision");
            }
            MissionDataManager.Instance.InitData(() =>
            {
                // The coroutine adds a one-second delay before MissionManager is called.
                StartCoroutine(waitShowMission());
            });
        });
    }

    System.Collections.IEnumerator waitShowMission()
    {
        yield return new WaitForSeconds(1f);
        MissionManager.instance.ResetDay();
        MissionManager.instance.ShowMission();
    }

    public void InitMissionConfig(Action callback)
    {
        missions.Clear();
        CSVSheet csvSheet = new CSVSheet();
        csvSheet.LoadResource("config_quests");


        // Row 0 is skipped. Each later row becomes a mission only if it passes the Id and Status
        // checks below.
        for (int row = 1; row < csvSheet.NumberRow; row++)
        {
            string id = csvSheet.GetValue(row, "Id");
            if (!id.StartsWith("MISSION_"))
            {
                continue;
            }
            int qid = -1;
            // Substring(8) drops the eight-character "MISSION_" prefix, so "MISSION_12" gives 12.
            // Text that is not a number gives -1, and the row is skipped.
            if (!int.TryParse(id.Substring(8), out qid))
            {
                qid = -1;
            }
            if (qid == -1)
            {
                continue;
            }

            // A status of 0 leaves the row out, including a missing status read with the default
            // 0.
            int status = csvSheet.GetValueInt(row, "Status", 0);
            if (status == 0)
            {
                continue;
            }

            Mission q = new Mission();
            q.Id = qid;

            q.Nb01Min = csvSheet.GetValueInt(row, "Nb01Min", 1);
            q.Nb01Max = csvSheet.GetValueInt(row, "Nb01Max", 1);

            string typeValue = csvSheet.GetValue(row, "TypeValue");
            if (typeValue == "ONE")
            {
                q.QuestTypeValue = (int)Mission.QuestValueType.ONE;
            }
            else if(typeValue == "COMPARE")
            {
                q.QuestTypeValue = (int)Mission.QuestValueType.COMPARE;
            }
            else
            {
                // Any TypeValue other than ONE or COMPARE, blank included, becomes RANDOM.
                q.QuestTypeValue = (int)Mission.QuestValueType.RANDOM;
            }

            q.FormatText = csvSheet.GetValue(row, "FormatText");
            q.slot = csvSheet.GetValueInt(row, "SlotQuest", 0);
            q.reward = csvSheet.GetValueInt(row, "Reward", 0);
            string type = csvSheet.GetValue(row, "TypeQuest");
            
            // A TypeQuest that matches none of these leaves typeMission at 0, the int default.
            if (type == "NONE")
            {
                q.typeMission = (int)MissionType.NONE;
            }
            if (type == "MULTI")
            {
                q.typeMission = (int)MissionType.MULTI;
            }
            if (type == "LIMIT")
            {
                q.typeMission = (int)MissionType.LIMIT;
            }
            if (type == "ONE")
            {
                q.typeMission = (int)MissionType.ONE;
            }

            q.bonus = csvSheet.GetValueInt(row, "Bonus", 0);
            q.typeReward = csvSheet.GetValueInt(row, "TypeReward", 0);

            missions.Add(q);
        }

        if (callback != null)
        {
            callback();
        }
    }
}

public class Mission
{
    /// <summary>
    /// Mission stores these values as int through casts, not as the enum type.
    /// </summary>
    public enum QuestValueType
    {
        ONE = 0,
        RANDOM = 1,
        COMPARE = 2
    }

    public int Id;
    public int Nb01Min;
    public int Nb01Max;
    public int QuestTypeValue;
    public int progress;
    public int maxProgress;
    public string FormatText;
    public int slot;
    public int reward;
    public int typeMission;
    public int bonus;
    public int typeReward;
}

public class MissionData
{
    public MissionLst missionLst;
    public MissionData()
    {
        missionLst = new MissionLst();
    }
}

public class MissionLst
{
    public List<Mission> mis;
    public MissionLst()
    {
        mis = new List<Mission>();
        // Mission is a class, so these are the same objects as in MissionConfig.missions. Setting
        // progress to -1 and maxProgress to 0 therefore also changes the config entries.
        for (int i = 0; i < MissionConfig.instance.missions.Count; i++)
        {
            Mission m = MissionConfig.instance.missions[i];
            m.progress = -1;
            m.maxProgress = 0;
            mis.Add(m);
        }
    }
}
