/*
 * Runs the daily mission panel, which has matching portrait and landscape rows of SlotMission.
 * ShowMission refreshes each slot's candidates, assigns or restores its mission, then updates the
 * big reward bar and the notification icon. A coroutine ticks once a second to show the time left
 * until midnight. When the saved day of month differs from today's, it clears the saved missions
 * and statistics and builds new ones. Counts and claim checks read only the portrait rows, and the
 * landscape rows are driven with the same indices, so both lists must be the same length.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

using SIS;

using Simple_Utility_Template;

using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

public class MissionManager : MonoBehaviour {

    [SerializeField] GameObject missionView;

    public List<SlotMission> slot_Mission_Portrail;
    public List<SlotMission> slot_Mission_Landscape;

    public Sprite goldSpr;
    public Sprite tokenSpr;

    [SerializeField] GameObject iconNotify;

    [SerializeField] UIChest uiChest;

    [Header("Portrail UI Big Reward")]
    [SerializeField] GameObject bigReward_Progress_Portrail;
    [SerializeField] GameObject bigReward_Claim_Portrail;
    [SerializeField] Image progress_Portrail;
    [SerializeField] TMPro.TextMeshProUGUI pro_Por_lbl;

    [Header("Landscape UI Big Reward")]
    [SerializeField] GameObject bigReward_Progress_Landscape;
    [SerializeField] GameObject bigReward_Claim_Landscape;
    [SerializeField] Image progress_Landscape;
    [SerializeField] TMPro.TextMeshProUGUI pro_Land_lbl;

    UserData data;

    public static MissionManager instance;

    /// <summary>
    /// Compares day of month only, so the same day number in another month counts as no change.
    /// </summary>
    public bool IsChangeDay {
        get {
            if (LocalPlayerProfile.Instance.gameData.CurDayMission != CurDay) {
                return true;
            }
            return false;
        }
    }

    public int CurDay => DateTime.Now.Day;

    public void SetDay(int day) {
        LocalPlayerProfile.Instance.gameData.CurDayMission = day;
        LocalPlayerProfile.Instance.SaveCommonData(false);
    }

    private void Awake() {
        instance = this;

        // GameObject.Find only returns an active object, so CreateNotifyIcon can look the icon up
        // again later.
        iconNotify = GameObject.Find("icon_notify");
    }

    public void CreateNotifyIcon() {
        iconNotify = GameObject.Find("icon_notify");
    }

    private void Start() {
        StartCoroutine(CountDownToEndDay());
    }

    public void CheckNotify() {
        // A slot is claimable when its progress has reached the maximum and it is not yet claimed.
        // The icon also shows while the big reward is open, and CheckFinishAllMission must set
        // that state first.
        bool nothingToClaim = true;
        for (int i = 0; i < slot_Mission_Portrail.Count; ++i) {
            if (slot_Mission_Portrail[i].CheckClaimMission()) {
                nothingToClaim = false;
            }
        }

        if (!nothingToClaim || bigRewardAvailable) {
            iconNotify.SetActive(true);
        } else if (nothingToClaim || !bigRewardAvailable) {
            iconNotify.SetActive(false);
        }
    }

    public void CheckFinishAllMission() {
        // Until the big reward is claimed, the bar shows how many portrait slots are done: with 2
        // of 3 done, fill is about 0.667 and the label reads 2 / 3. Once all slots are done, the
        // bar is swapped for the claim button.
        if (!LocalPlayerProfile.Instance.gameData.ClaimBigReward) {
            int count = 0;
            for (int i = 0; i < slot_Mission_Portrail.Count; ++i) {
                if (slot_Mission_Portrail[i].CheckDoneMission()) {
                    count += 1;
                }
            }

            if (count >= slot_Mission_Portrail.Count) {
                StatusProgress(false);
                StatusClaim(true);
                bigRewardAvailable = true;
            } else {
                bigRewardAvailable = false;
                StatusProgress(true);
                StatusClaim(false);
                progress_Portrail.fillAmount = (float)count / (float)slot_Mission_Portrail.Count;
                pro_Por_lbl.text = count + " / " + slot_Mission_Portrail.Count;
                progress_Landscape.fillAmount = (float)count / (float)slot_Mission_Portrail.Count;
                pro_Land_lbl.text = count + " / " + slot_Mission_Portrail.Count;
            }
        } else {
            // After claiming, the bar stays at 0 until ResetDay clears the flag.
            bigRewardAvailable = false;
            StatusProgress(true);
            StatusClaim(false);
            progress_Portrail.fillAmount = 0;
            pro_Por_lbl.text = 0 + " / " + slot_Mission_Portrail.Count;
            progress_Landscape.fillAmount = 0;
            pro_Land_lbl.text = 0 + " / " + slot_Mission_Portrail.Count;
        }

    }

    private bool bigRewardAvailable;

    public void ClaimBigReward() {
        LocalPlayerProfile.Instance.gameData.ClaimBigReward = true;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        CheckFinishAllMission();
        CheckNotify();

        // Removing before adding keeps a single subscription however often the reward is claimed.
        uiChest.callback -= HandleClaimBigReward;
        uiChest.callback += HandleClaimBigReward;
    }

    private void HandleClaimBigReward() {
        StatusProgress(true);
        StatusClaim(false);
    }

    private void StatusProgress(bool isActive) {
        bigReward_Progress_Landscape.SetActive(isActive);
        bigReward_Progress_Portrail.SetActive(isActive);
    }

    private void StatusClaim(bool isActive) {
        bigReward_Claim_Landscape.SetActive(isActive);
        bigReward_Claim_Portrail.SetActive(isActive);
    }

    public void ShowMission() {
        // Candidates must be rebuilt before CreateMission picks from them, and the big reward
        // state must be set before CheckNotify reads it.
        ReloadMission();
        CreateMission();
        CheckFinishAllMission();
        CheckNotify();
    }

    void CreateMission() {
        for (int i = 0; i < slot_Mission_Landscape.Count; ++i) {
            slot_Mission_Landscape[i].CreateMission(i);
            slot_Mission_Portrail[i].CreateMission(i);
        }
    }

    void ReloadMission() {
        for (int i = 0; i < slot_Mission_Landscape.Count; ++i) {
            slot_Mission_Landscape[i].ReloadMissionInSlot(i);
            slot_Mission_Portrail[i].ReloadMissionInSlot(i);
        }
    }

    IEnumerator CountDownToEndDay() {
        // The first tick waits a frame, for the scene's Start to load the statistics that ResetDay clears.
        yield return null;
        while (true) {
            // Seconds since midnight: at 23:59:30 this is 86370, which leaves 30, shown as
            // 00:00:30.
            int curTime = (DateTime.Now.Hour * 3600) + (DateTime.Now.Minute * 60) + DateTime.Now.Second;
            int secondsLeft = 86400 - curTime;
            // Reset fires on the first tick of a new day.
            if (IsChangeDay) {
                ResetDay();
            }
            string countDown = FormatTime(secondsLeft);

            for (int i = 0; i < slot_Mission_Portrail.Count; ++i) {
                slot_Mission_Landscape[i].UpdateCountDown(countDown);
                slot_Mission_Portrail[i].UpdateCountDown(countDown);
            }

            yield return new WaitForSeconds(1);
        }
    }


    public void ResetDay() {
        // Passes only when the saved day differs from today: at start and on the first tick of a new day.
        if (IsChangeDay) {
            var data = LocalPlayerProfile.Instance.gameData;

            for (int i = 0; i < data.CurrentMission.Length; ++i) {
                data.CurrentMission[i] = -1;
                data.CurrentProcess[i] = -1;
                data.MaxProcess[i] = -1;
                data.ClaimMission[i] = false;
                // The flag and the statistics resets sit inside the loop, so they run once per
                // slot and not at all when the array is empty.
                data.ClaimBigReward = false;
                Singleton_Template<LocalStatisticsTracker>.Instance.sessionData.ResetSession();
                Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.dialyMissionData.ResetDaily();
            }
            // The new day is saved before ShowMission, which then picks fresh missions because
            // every slot now holds -1.
            SetDay(CurDay);
            ShowMission();
        }
    }

    public string FormatTime(int time) {
        float totalMinutes;

        // Integer division: 3725 seconds gives 62 minutes, which is 1 hour, 2 minutes and 5
        // seconds, shown as 01:02:05.
        totalMinutes = Mathf.Floor(time / 60);
        float hour = Mathf.Floor(totalMinutes / 60);
        string hourFormat = hour.ToString("00");

        float min = totalMinutes - (hour * 60);
        string minFormat = min.ToString("00");

        string secFormat = (time % 60).ToString("00");

        return hourFormat + ":" + minFormat + ":" + secFormat;
    }

}
