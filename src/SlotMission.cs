/*
 * Drives one row of the daily mission panel. ReloadMissionInSlot gathers the candidate missions
 * for a slot from MissionDataManager, using hat ownership and bought upgrades from the player
 * profile. CreateMission then picks one at random, or restores the one saved for that slot, and
 * stores its Id, progress and maximum in the profile's per-slot arrays. UpdateProgress merges the
 * statistics tracker's counts into the saved progress, ShowMisison draws the row, and
 * MissionManager polls CheckClaimMission and CheckDoneMission. Claiming goes through
 * UITokenReward, whose callback marks the slot claimed and switches the row to the countdown view.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using DG.Tweening;

using DigitalRubyShared;

using DoozyUI;

using SIS;

using Simple_Utility_Template;

using UnityEngine;
using UnityEngine.UI;

using static UnityEngine.UI.Image;

public class SlotMission : MonoBehaviour
{
    [Header("Active_Mission")]
    [SerializeField] GameObject enableMission;
    [SerializeField] TMPro.TextMeshProUGUI descriptionLbl;
    [SerializeField] TMPro.TextMeshProUGUI rewardLbl;
    [SerializeField] Image progress;
    [SerializeField] TMPro.TextMeshProUGUI curProgressLbl;
    [SerializeField] GameObject claimPanel;
    [SerializeField] GameObject progressPanel;
    [SerializeField] Image rewardIcon;

    [Header("Finish_Mission")]
    [SerializeField] GameObject disableMission;
    [SerializeField] TMPro.TextMeshProUGUI timeCountDownLbl;

    /// <summary>
    /// Candidates for this slot. They are the same Mission objects that MissionDataManager holds,
    /// so setting progress on them changes the shared data.
    /// </summary>
    public List<Mission> missions = new List<Mission>();

    public Mission curMissionInSlot;

    /// <summary>
    /// Set by CreateMission, and used to index the profile's per-slot arrays in UpdateProgress,
    /// ShowMisison and the claim handler.
    /// </summary>
    public int slot;

    List<IAPObject> coinHat = new List<IAPObject>();
    List<IAPObject> videoHat = new List<IAPObject>();
    List<IAPObject> tokenHat = new List<IAPObject>();

    int countOwnCoinHat;
    int countOwnVideoHat;
    int countOwnTokenHat;
    int countAllOwnHat;

    int countAllHat;

    int countOwnUpgrade;
    int countAllUpgrade;

    [SerializeField] UITokenReward uITokenReward;

    void StatusSlotMission(bool isActive) {
        enableMission.SetActive(isActive);
        disableMission.SetActive(!isActive);
    }

    void StatusClaimPanel(bool isActive) {
        claimPanel.SetActive(isActive);
        progressPanel.SetActive(!isActive);
    }

    /// <summary>
    /// A mission is a candidate if it sits in this slot and either its bonus upgrade is bought, it
    /// has no bonus and is not LIMIT, or it is LIMIT and still has something left to own.
    /// </summary>
    public void ReloadMissionInSlot(int slot) {
        // Ownership counts are refreshed first because CheckMission reads them while filtering.
        CountHat();
        CountUpgrade();

        missions.Clear();
        // Without loaded data the list stays empty, and CreateMission then leaves the row as it
        // is.
        if (MissionDataManager.instance.D_MissionData != null) {
            List<Mission> missionLst = MissionDataManager.instance.missions;
            for (int i = 0; i < missionLst.Count; ++i) {
                if ((missionLst[i].slot == slot && CheckUpgrade((BonusType)missionLst[i].bonus))
                    || ((missionLst[i].slot == slot && missionLst[i].bonus == 0 && missionLst[i].typeMission != (int)MissionType.LIMIT)
                    || (missionLst[i].slot == slot && missionLst[i].typeMission == (int)MissionType.LIMIT && CheckMission(missionLst[i])))
                ) {
                    missions.Add(missionLst[i]);
                }
            }
        }
    }

    /// <summary>
    /// LIMIT missions are offered only while the player still lacks some of the matching hats or
    /// upgrades; unknown Ids are never offered.
    /// </summary>
    bool CheckMission(Mission mission) {
        switch (mission.Id) {
            case (int)idQuest.Buy_Hat:
                // Counts all hats across the three price lists: with 12 listed and 12 owned, this
                // returns false.
                if (countAllOwnHat < countAllHat) {
                    return true;
                }
                return false;

            case (int)idQuest.Buy_Hat_Coin:
                if (countOwnCoinHat < coinHat.Count) {
                    return true;
                }
                return false;

            case (int)idQuest.Buy_Hat_Token:
                if (countOwnTokenHat < tokenHat.Count) {
                    return true;
                }
                return false;

            case (int)idQuest.Buy_Hat_Video:
                if (countOwnVideoHat < videoHat.Count) {
                    return true;
                }
                return false;

            case (int)idQuest.Upgrade_Transform:
                if (countOwnUpgrade < countAllUpgrade) {
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    void CountHat() {
        IAPGroup hatGrp = null;
        List<IAPGroup> list = IAPManager.GetInstance().IAPs;

        coinHat.Clear();
        videoHat.Clear();
        tokenHat.Clear();

        countOwnCoinHat = countOwnTokenHat = countOwnVideoHat = 0;

        // The HATSHOP group must exist, because its items are read next.
        hatGrp = list.Find(group => group.name == "HATSHOP");

        // Hats are sorted by which virtualPrice entry is positive: entry 0 feeds coinHat, entry 1
        // tokenHat and entry 2 videoHat. An item with more than one positive entry goes into each
        // matching list and is counted once per list in the totals.
        coinHat.AddRange(hatGrp.items.FindAll(item => item.virtualPrice[0].amount > 0));
        tokenHat.AddRange(hatGrp.items.FindAll(item => item.virtualPrice[1].amount > 0));
        videoHat.AddRange(hatGrp.items.FindAll(item => item.virtualPrice[2].amount > 0));

        for (int i = 0; i < coinHat.Count; ++i) {
            // Owned flags are read at the hat's position in the shop item list, as the shop sets
            // them.
            if (LocalPlayerProfile.Instance.gameData.ownedHats[hatGrp.items.IndexOf(coinHat[i])]) {
                countOwnCoinHat += 1;
            }
        }

        for (int i = 0; i < tokenHat.Count; ++i) {
            if (LocalPlayerProfile.Instance.gameData.ownedHats[hatGrp.items.IndexOf(tokenHat[i])]) {
                countOwnTokenHat += 1;
            }
        }

        for (int i = 0; i < videoHat.Count; ++i) {
            if (LocalPlayerProfile.Instance.gameData.ownedHats[hatGrp.items.IndexOf(videoHat[i])]) {
                countOwnVideoHat += 1;
            }
        }

        countAllOwnHat = countOwnCoinHat + countOwnTokenHat + countOwnVideoHat;

        countAllHat = coinHat.Count + videoHat.Count + tokenHat.Count;
    }

    void CountUpgrade() {
        countOwnUpgrade = 0;
        // Every flag in the array counts as one upgrade, so the total is the array length.
        countAllUpgrade = LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades.Length;
        for (int i = 0; i < countAllUpgrade; ++i) {
            if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[i]) {
                countOwnUpgrade += 1;
            }
        }
    }

    bool CheckUpgrade(BonusType bonusType) {
        // Reads every fourth flag, so bonus 2 checks index 8. For bonus 0 it checks index 0, so
        // the first filter clause can also admit a bonus-0 mission, LIMIT or not, once that flag
        // is set.
        if (LocalPlayerProfile.Instance.gameData.boughtSkillUpgrades[(int)bonusType * 4]) {
            return true;
        }

        return false;
    }

    public void CreateMission(int slot) {
        UserData data = LocalPlayerProfile.Instance.gameData;

        // With no candidates nothing changes, including slot, so the row keeps its previous state.
        if (missions.Count != 0) {
            if (data.CurrentMission[slot] == -1) {
                // A -1 in CurrentMission marks a slot with no assigned mission, which is how
                // ResetDay leaves it.
                int random = UnityEngine.Random.Range(0, missions.Count);

                missions[random].progress = 0;
                // The target is drawn from the mission's Nb01Min and Nb01Max range and saved, so
                // it stays fixed until the slot is cleared.
                missions[random].maxProgress = UnityEngine.Random.Range(missions[random].Nb01Min, missions[random].Nb01Max);

                data.CurrentMission[slot] = missions[random].Id;
                data.CurrentProcess[slot] = missions[random].progress;
                data.MaxProcess[slot] = missions[random].maxProgress;
                LocalPlayerProfile.Instance.SaveCommonData(false);

                // Progress starts at 0, so the claim panel shows at once only when the drawn
                // maximum is 0 or less.
                if (missions[random].progress < missions[random].maxProgress) {
                    StatusClaimPanel(false);
                } else {
                    StatusClaimPanel(true);
                }

                curMissionInSlot = missions[random];

                StatusSlotMission(true);
            } else {
                StatusSlotMission(true);

                // A saved slot keeps its mission even if it is no longer a candidate, but
                // FindMission must still resolve the saved Id in the loaded data.
                int idMission = data.CurrentMission[slot];
                int savedProgress = data.CurrentProcess[slot];
                int savedMaxProgress = data.MaxProcess[slot];
                #region Temp UI Update Text Progress
                if (savedProgress < savedMaxProgress) {
                    StatusClaimPanel(false);
                } else {
                    StatusClaimPanel(true);
                }
                #endregion

                Mission savedMission = MissionDataManager.instance.FindMission(idMission);
                savedMission.progress = savedProgress;
                savedMission.maxProgress = savedMaxProgress;
                curMissionInSlot = savedMission;

            }
            // slot must be set before the next two calls, which index the profile arrays with it.
            this.slot = slot;
            ShowMisison();
            UpdateProgress();
        }
    }

    public void UpdateProgress() {
        if (curMissionInSlot != null) {
            if (Singleton_Template<LocalStatisticsTracker>.Instance.trackingData != null) {
                // A value of -1 from either tracker is skipped.
                int progressFormSession = Singleton_Template<LocalStatisticsTracker>.Instance.sessionData.Progress((idQuest)curMissionInSlot.Id);
                int progressFormTracking = Singleton_Template<LocalStatisticsTracker>.Instance.trackingData.dialyMissionData.Progress((idQuest)curMissionInSlot.Id);

                // Session progress only raises the saved value, while tracking progress replaces
                // it: saved 3 and session 5 give 5, and a tracking value of 4 then makes it 4.
                if (progressFormSession != -1) {
                    if (LocalPlayerProfile.Instance.gameData.CurrentProcess[slot] < progressFormSession) {
                        LocalPlayerProfile.Instance.gameData.CurrentProcess[slot] = progressFormSession;
                    }
                }

                if (progressFormTracking != -1) {
                    LocalPlayerProfile.Instance.gameData.CurrentProcess[slot] = progressFormTracking;
                }
                curMissionInSlot.progress = LocalPlayerProfile.Instance.gameData.CurrentProcess[slot];
                // The profile is saved on every call, including each CheckClaimMission and
                // CheckDoneMission poll.
                LocalPlayerProfile.Instance.SaveCommonData(false);
            }
        }
    }

    public void ShowMisison() {
        if (curMissionInSlot != null) {
            string description = curMissionInSlot.FormatText;
            // en-US N0 groups thousands with commas, so a maximum of 12000 shows as 12,000.
            description = description.Replace("%nb01", curMissionInSlot.maxProgress.ToString("N0", new CultureInfo("en-US")));
            descriptionLbl.text = description;
            rewardLbl.text = curMissionInSlot.reward.ToString();
            curProgressLbl.text = curMissionInSlot.progress.ToString("N0", new CultureInfo("en-US")) + " / " + curMissionInSlot.maxProgress.ToString("N0", new CultureInfo("en-US"));
            progress.fillAmount = (1.0f * curMissionInSlot.progress / curMissionInSlot.maxProgress);
            // typeReward 0 shows gold and 1 shows token; any other value keeps the current sprite.
            if (curMissionInSlot.typeReward == 0) {
                rewardIcon.sprite = MissionManager.instance.goldSpr;
            } else if (curMissionInSlot.typeReward == 1) {
                rewardIcon.sprite = MissionManager.instance.tokenSpr;
            }
            // A claimed slot switches to the finished row, which shows the countdown.
            if (LocalPlayerProfile.Instance.gameData.ClaimMission[slot] == true) {
                StatusSlotMission(false);
            }
        }
    }

    public bool CheckClaimMission() {
        UpdateProgress();
        // Claimable means reached and not yet claimed. CheckDoneMission below ignores the claim
        // flag, so a claimed slot still counts toward the big reward.
        if (curMissionInSlot != null && curMissionInSlot.progress >= curMissionInSlot.maxProgress && LocalPlayerProfile.Instance.gameData.ClaimMission[slot] != true) {
            StatusClaimPanel(true);
            return true;
        } else {
            StatusClaimPanel(false);
            if (curMissionInSlot != null) {
                curProgressLbl.text = curMissionInSlot.progress.ToString("N0", new CultureInfo("en-US")) 
                    + " / " + curMissionInSlot.maxProgress.ToString("N0", new CultureInfo("en-US"));
                progress.fillAmount = (1.0f * curMissionInSlot.progress / curMissionInSlot.maxProgress);
            }
        }
        return false;
    }

    public bool CheckDoneMission() {
        UpdateProgress();

        if(curMissionInSlot != null && curMissionInSlot.progress >= curMissionInSlot.maxProgress) {
            return true;
        } else {
            return false;
        }
    }

    public void ClaimRewardMission() {
        uITokenReward.InitReward(curMissionInSlot);
        UIManager.ShowUiElement("Reward", "MontersRun");

        // Removing before adding leaves one subscription even if claim is pressed more than once.
        uITokenReward.callback -= HandleClaimRewardMission;
        uITokenReward.callback += HandleClaimRewardMission;
    }

    private void HandleClaimRewardMission() {
        // The handler unsubscribes itself, so the reward panel's next callback is not taken as a
        // claim for this slot.
        uITokenReward.callback -= HandleClaimRewardMission;
        LocalPlayerProfile.Instance.gameData.ClaimMission[slot] = true;
        LocalPlayerProfile.Instance.SaveCommonData(false);
        // CheckFinishAllMission runs before CheckNotify because the icon reads the big reward
        // state it sets.
        MissionManager.instance.CheckFinishAllMission();
        MissionManager.instance.CheckNotify();
        StatusSlotMission(false);
    }

    public void UpdateCountDown(string time) {
        timeCountDownLbl.text = time;
    }
}
