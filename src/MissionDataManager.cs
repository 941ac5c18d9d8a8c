/*
 * Holds the mission list, loading it from PlayerPrefs as JSON or starting it empty when nothing is
 * saved, and offers lookup by Id, in-memory progress updates and saving. InitData must finish
 * before missions, FindMission, SetMission or SaveMissionData are used, because they all read
 * missionData.
 */
using Simple_Utility_Template;

using UnityEngine;

public class MissionDataManager : Singleton_Template<MissionDataManager> {

    public static MissionDataManager instance;

    private MissionData missionData;

    public const string KEY_MS = "KEY_MS";

    public MissionData D_MissionData => missionData;

    public System.Collections.Generic.List<Mission> missions => missionData.missionLst.mis;

    private void Awake() {
        instance = this;
    }

    public void InitData(System.Action callback) {
        StartCoroutine(waitInit(callback));
    }

    private System.Collections.IEnumerator waitInit(System.Action callback) {
        // The coroutine yields once first, so the callback never runs inside the InitData call
        // itself.
        yield return new WaitForSeconds(0);
        if (PlayerPrefs.HasKey(KEY_MS)) {
            string missionData = PlayerPrefs.GetString(KEY_MS);
            this.missionData = JsonUtility.FromJson<MissionData>(missionData);
        } else {
            this.missionData = new MissionData();
        }
        callback?.Invoke();
    }

    public void SetMission(Mission mission) {
        // FindMission returns null for an unknown Id, so the Id must already be in the loaded
        // list; the change stays in memory until SaveMissionData.
        Mission savedMission = FindMission(mission.Id);
        savedMission.progress = mission.progress;
        savedMission.maxProgress = mission.maxProgress;

        Debug.LogError("Set: " + mission.Id + " " + savedMission.progress + " " + savedMission.maxProgress);
    }

    public Mission FindMission(int id) {
        for (int i = 0; i < missionData.missionLst.mis.Count; ++i) {
            if (missionData.missionLst.mis[i].Id == id) {
                return missionData.missionLst.mis[i];
            }
        }
        return null;
    }

    public void SaveMissionData() {
        string json = JsonUtility.ToJson(missionData);
        string missionsLog = string.Empty;
        for (int i = 0; i < missionData.missionLst.mis.Count; ++i) {
            missionsLog += JsonUtility.ToJson(missionData.missionLst.mis[i]) + ",";
        }
        Debug.LogError(missionsLog);

        PlayerPrefs.SetString(KEY_MS, json);
    }
}
