/*
 * Turns named gameplay events into progress on the player's active quests, which are held in
 * LocalPlayerProfile.Instance.gameData.activeQuests as three QuestDetail slots. SignalAction reads
 * each event's arguments by position, picks the quest ids the event affects and calls a trigger
 * method. Trigger is the only method that changes progress; Trigger2NB and TriggerAtScene first
 * filter on a second number or on the scene background and then call it. Every progress change is
 * saved at once through SaveIngameData. GenerateDetailQuest builds a new quest instance with
 * random targets from its QuestInfo, and Instance finds or creates the component.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class QuestMgr : MonoBehaviour
{
    private static QuestMgr s_instance;

    /// <summary>
    /// Looks up an existing QuestMgr in the scene first. Only when none exists is a new GameObject
    /// created, and Init runs only on that path.
    /// </summary>
    public static QuestMgr Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<QuestMgr>();
                if (s_instance == null)
                {
                    GameObject go = new GameObject("QuestMgr");
                    go.AddComponent<QuestMgr>();
                    s_instance = go.GetComponent<QuestMgr>();
                    s_instance.Init();
                }
            }
            return s_instance;
        }
    }

    void Init()
    {
    }

    /// <summary>
    /// Clamps level into the Easy..Hard range before storing it, so an out-of-range level becomes
    /// the nearest bound.
    /// </summary>
    public QuestDetail GenerateDetailQuest(QuestInfo questInfo, int level)
    {
        if (level < (int) QuestLevel.Easy)
        {
            level = (int) QuestLevel.Easy;
        }
        if (level > (int) QuestLevel.Hard)
        {
            level = (int) QuestLevel.Hard;
        }

        QuestDetail questDetail = new QuestDetail();

        questDetail.id = questInfo.Id;
        questDetail.level = level;
        // Random.Range with ints excludes its upper bound, so the +1 makes both limits reachable:
        // Nb01Min 3 and Nb01Max 5 give 3, 4 or 5.
        questDetail.maxProcess = Random.Range(questInfo.Nb01Min, questInfo.Nb01Max + 1);
        questDetail.nb02 = Random.Range(questInfo.Nb02Min, questInfo.Nb02Max + 1);
        if (questInfo.RanBg)
        {
             // Picks a background from 1 up to zoneParams.Count - 1; with 4 zone entries the
             // result is 1, 2 or 3. When RanBg is false, bg keeps whatever value a new QuestDetail
             // starts with.
             questDetail.bg = Random.Range(1, DataConfigMrg.Instance.zoneParams.Count);
        }
        questDetail.setTypeValue = questInfo.QuestTypeValue;
        return questDetail;
    }

    #region Trigger
    /// <summary>
    /// Advances every active quest whose id matches. For Set-type quests, nb01 is the event's own
    /// value and replaces process only when it compares with maxProcess as nb01Operator asks. For
    /// example, with maxProcess 500 and GreatOrEqual, 520 is stored while 480 is ignored. Other
    /// quests count events, adding one per call whatever nb01 is. With the default nb01 of -1, a
    /// Set quest passes only if its maxProcess is -1 or less.
    /// </summary>
    void Trigger(int questId, int nb01 = -1, int nb01Operator = (int)Operator.GreatOrEqual)
    {
        // Scans slots 0 to 2, so activeQuests must have at least three entries; empty slots are
        // null and are skipped.
        for (int i = 0; i < 3; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.activeQuests[i] == null)
            {
                continue;
            }
            QuestDetail qd = LocalPlayerProfile.Instance.gameData.activeQuests[i];
            if (qd.id == questId)
            {
                if (LocalPlayerProfile.Instance.gameData.activeQuests[i].setTypeValue == (int)QuestSetType.Set)
                {
                    bool passed = false;
                    // Only Equal, Great and GreatOrEqual are handled here. Any other operator
                    // leaves passed false and the quest unchanged.
                    switch (nb01Operator)
                    {
                        case (int) Operator.Equal:
                            passed = nb01 == qd.maxProcess;
                            break;
                        case (int) Operator.Great:
                            passed = nb01 > qd.maxProcess;
                            break;
                        case (int) Operator.GreatOrEqual:
                            passed = nb01 >= qd.maxProcess;
                            break;
                    }
                    if (passed)
                    {
                        LocalPlayerProfile.Instance.gameData.activeQuests[i].process = nb01;
                        LocalPlayerProfile.Instance.SaveIngameData(false);
                    }
                }
                else
                {
                    LocalPlayerProfile.Instance.gameData.activeQuests[i].process++;
                    LocalPlayerProfile.Instance.SaveIngameData(false);
                }
            }
        }
    }

    /// <summary>
    /// Checks the event's second number against the quest's stored nb02 and, if it passes, hands
    /// nb01 to Trigger. The event value is the left operand: end_game with SmallOrEqual, distance
    /// 800 and nb02 1000 passes because 800 &lt;= 1000.
    /// </summary>
    void Trigger2NB(int questId, int nb02, int nb02Operator, int nb01 = -1, int nb01Operator = (int)Operator.GreatOrEqual)
    {
        for (int i = 0; i < 3; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.activeQuests[i] == null)
            {
                continue;
            }
            QuestDetail qd = LocalPlayerProfile.Instance.gameData.activeQuests[i];
            if (qd.id == questId)
            {
                bool passed = false;
                switch (nb02Operator)
                {
                    case (int) Operator.SmallOrEqual:
                        passed = nb02 <= qd.nb02;
                        break;
                    case (int) Operator.Small:
                        passed = nb02 < qd.nb02;
                        break;
                    case (int) Operator.Equal:
                        passed = nb02 == qd.nb02;
                        break;
                    case (int) Operator.Great:
                        passed = nb02 > qd.nb02;
                        break;
                    case (int) Operator.GreatOrEqual:
                        passed = nb02 >= qd.nb02;
                        break;
                }
                // A failed check skips only this slot.
                if (!passed)
                {
                    continue;
                }
                // Trigger scans every slot again by id, so a pass here applies the nb01 rule to
                // every active quest with this id, not only to this slot.
                Trigger(questId, nb01, nb01Operator);
            }
        }
    }

    /// <summary>
    /// Works like Trigger, but only when an active quest with this id was generated for background
    /// bgId. The Trigger call that follows does not check bg again.
    /// </summary>
    void TriggerAtScene(int questId, int bgId, int nb01 = -1, int nb01Operator = (int)Operator.GreatOrEqual)
    {
        for (int i = 0; i < 3; i++)
        {
            if (LocalPlayerProfile.Instance.gameData.activeQuests[i] == null)
            {
                continue;
            }
            if (LocalPlayerProfile.Instance.gameData.activeQuests[i].id == questId &&
                LocalPlayerProfile.Instance.gameData.activeQuests[i].bg == bgId)
            {
                Trigger(questId, nb01, nb01Operator);
            }
        }
    }


    /// <summary>
    /// The sign follows the comparison: negative values mean the event value must be smaller than
    /// the quest's, zero means equal, positive means greater. The event value is always the left
    /// operand.
    /// </summary>
    public enum Operator
    {
        SmallOrEqual = -2,
        Small = -1,
        Equal = 0,
        Great = 1,
        GreatOrEqual = 2
    }
    #endregion

    #region Signal
    /// <summary>
    /// Arguments in list are read by position and unboxed to exact types, so each call must pass
    /// them in the order and types its case casts to. A wrong type throws InvalidCastException, and
    /// a short list throws IndexOutOfRangeException. An unknown action name only logs a warning.
    /// </summary>
    public void SignalAction(string actionName, params object[] list)
    {
        switch (actionName)
        {
            // Expects vehicle name, animal name and background id.
            case "eat_civilian":
                string vehicleName = (string) list[0];
                string animalName = (string) list[1];
                int bgId = (int) list[2];
                Trigger(2);
                TriggerAtScene(66, bgId);
                if (vehicleName == "car")
                {
                    Trigger(189);
                }
                if (animalName == "balloon")
                {
                    Trigger(205);
                }
                break;
            case "skip_pedestrian":
                // Expects spawn id, zombie count and background id; quest 81 takes the zombie
                // count as its value.
                int spawnId = (int) list[0];
                int zombieCount = (int) list[1];
                int bgId1 = (int) list[2];

                Trigger(198);
                if (spawnId == 0)
                {
                    Trigger(12);
                }

                Trigger(81, zombieCount);
                TriggerAtScene(69, bgId1);
                break;
            case "end_game":
                // Expects distance, high score and a consumable flag. Quest 39 needs the distance
                // within its nb02, and then its high score is compared with maxProcess.
                int distance = (int) list[0];
                int highScore = (int) list[1];
                bool isUseConsume = (bool) list[2];

                Trigger(1);

                Trigger2NB(39, distance, (int) Operator.SmallOrEqual, highScore);

                if (isUseConsume)
                {
                    Trigger(202);
                }
                break;
            case "flip_vehicle":
                Trigger(7);
                // list[0] is the bonus type as an int and list[2] is the background id; list[1] is
                // not read.
                TriggerAtScene(135, (int) list[2]);

                if ((int) list[0] == (int) BonusType.Helicopter)
                {
                    Trigger(14);
                    TriggerAtScene(126, (int) list[2]);
                }
                else if ((int) list[0] == (int) BonusType.GoldZ)
                {
                    Trigger(34);
                }
                else if ((int) list[0] == (int) BonusType.NinjaTurtle)
                {
                    Trigger(191);
                }
                else if ((int) list[0] == (int) BonusType.BlueTruck)
                {
                    Trigger(192);
                }
                break;
            case "land_on_car":
                Trigger(3);
                break;
            case "land_on_bus":
                Trigger(121);
                break;
            case "land_on_moving_car":
                Trigger(62);
                break;
            case "collect_bonus":
                Trigger(4);
                break;
            case "horde_pedestrian":
                int nb01 = (int) list[0];
                Trigger(5, nb01);
                break;
            case "jump":
                // The jump distance arrives boxed as a float and is truncated toward zero for the
                // quest value, so 12.9 becomes 12.
                float distanceAirJump = (float) list[0];
                bool isIncWall = (bool) list[1];

                Trigger(6, (int) distanceAirJump);

                Trigger(190);

                if (!isIncWall)
                {
                    Trigger(15);
                }
                break;
            case "dragon_jump":
                float distanceAirJump1 = (float) list[0];

                Trigger(13, (int) distanceAirJump1);
                break;
            case "ninja_x2jump":
                Trigger(26);
                break;
            case "gianz_jump":
                Trigger(149);
                break;
            case "tunnel_short_jump":
                int tunnelShortJumps = (int) list[0];
                Trigger(74, tunnelShortJumps);
                break;
            case "game_jump":
                int totalJumps = (int) list[0];
                Trigger(84, totalJumps);
                break;
            case "market_buy":
                Trigger(9);
                break;
            case "market_buy_comsume":
                int consumeType = (int) list[0];
                int consumeAmount = (int) list[1];

                // Quest 124 counts only purchases of exactly three Charge items.
                if (consumeType == (int) ConsumeType.Charge && consumeAmount == 3)
                {
                    Trigger(124);
                }
                if (consumeType == (int) ConsumeType.Battery)
                {
                    Trigger(209);
                }
                break;
            case "collect_coin":
                Trigger(11);
                break;
            case "debomb":
                string bombType = (string) list[0];
                if (bombType == "quarterback")
                {
                    Trigger(16);
                }
                else
                {
                    Trigger(19);
                }
                break;
            case "game_bonus":
                int totalBonuses = (int) list[0];
                Trigger(17, totalBonuses);
                break;

            case "game_coin":
                int goldCollected = (int) list[0];
                Trigger(47, goldCollected);
                break;

            case "use_consume":
                // The array is indexed by ConsumeType and must hold at least five entries for the
                // count below. With only Magnet and Charge set, quests 27 and 54 advance and quest
                // 128 receives 2.
                bool[] consumeUse = (bool[]) list[0];
                if (consumeUse[(int) ConsumeType.Magnet])
                {
                    Trigger(27);
                }
                if (consumeUse[(int) ConsumeType.Charge])
                {
                    Trigger(54);
                }
                if (consumeUse[(int) ConsumeType.Battery])
                {
                    Trigger(152);
                }
                if (consumeUse[(int) ConsumeType.Charge] && consumeUse[(int) ConsumeType.Battery])
                {
                    Trigger(85);
                }
                if (consumeUse[(int) ConsumeType.Magnet] && consumeUse[(int) ConsumeType.Jetpack])
                {
                    Trigger(96);
                }
                int nbOfUsed = 0;
                for (int i = 0; i < 5; i++)
                {
                    if (consumeUse[i])
                    {
                        nbOfUsed++;
                    }
                }

                Trigger(128, nbOfUsed);
                break;

            case "own_pack_civilians":
                int civilianPacks = (int) list[0];
                // Uses Equal, so a Set-type quest 171 passes only when the pack count matches
                // maxProcess exactly.
                Trigger(171, civilianPacks, (int)Operator.Equal);
                break;

            case "game_brain":
                int brainsCollected = (int) list[0];
                Trigger(31, brainsCollected);
                break;

            case "laze_destroy":
                string destroyType = (string) list[0];
                Trigger(32);
                Trigger(217);

                if (destroyType == "vehicle")
                {
                    Trigger(206);
                }
                break;

            case "ufo_clone":
                Trigger(37);
                break;

            case "skip_bomb":
                string bombType1 = (string) list[0];
                // The bomb type string is compared with BonusType member names, so callers must
                // pass the enum name as text.
                if (bombType1 == BonusType.Quarterback.ToString())
                {
                    Trigger(40);
                }
                else if (bombType1 == BonusType.GoldZ.ToString())
                {
                    Trigger(106);
                }
                break;

            case "balloon_ground":
                Trigger(46);
                break;
            case "flip_first_car":
                int firstCarStrike = (int) list[0];
                Trigger(57, firstCarStrike);
                break;

            case "skip_mission":
                Trigger(65);
                break;
            case "perfect_coin":
                Trigger(68);
                break;
            case "reach_tunnel":
                int tunnelIdx = (int) list[0];
                int maxZombies = (int) list[1];
                int zombiesAtTunnel = (int) list[2];
                // Expects the tunnel index, the run's maximum zombie count and the number of
                // zombies at the tunnel. For Set-type quests, all four quests require the tunnel
                // index to equal maxProcess. Quests 91, 120 and 159 also compare a zombie count
                // with their nb02.
                Trigger(70, tunnelIdx, (int)Operator.Equal);
                Trigger2NB(91, maxZombies, (int) Operator.SmallOrEqual, tunnelIdx, (int) Operator.Equal);
                Trigger2NB(120, zombiesAtTunnel, (int) Operator.Equal, tunnelIdx, (int) Operator.Equal);
                Trigger2NB(159, zombiesAtTunnel, (int) Operator.GreatOrEqual, tunnelIdx, (int) Operator.Equal);
                break;
            case "through_tunnel":
                int passedTunnelIdx = (int)list[0];
                Trigger(199, passedTunnelIdx);
                break;

            case "cut_object":
                Trigger(71);
                break;

            case "all_death":
                // Expects the death reason as a boxed DeathReason, then the tunnel index and a
                // consumable flag.
                DeathReason reason = (DeathReason) list[0];
                int deathTunnelIdx = (int) list[1];
                bool isUseConsume1 = (bool) list[2];

                Trigger(101, deathTunnelIdx, (int)Operator.Equal);
              
                if (isUseConsume1)
                {
                    Trigger(202);
                }

                if (reason == DeathReason.MovingVehicle)
                {
                    Trigger(75);
                }
                else if (reason == DeathReason.Helicopter)
                {
                    Trigger(98);
                }
                else if (reason == DeathReason.BeBlocked)
                {
                    Trigger(157);
                }

                break;

            case "all_in_hole":
                int holeNumber = (int)list[0];
                Trigger(90, holeNumber, (int)Operator.Equal);
                break;
            case "goldz_tough":
                string type = (string) list[0];
                Trigger(207);
                if (type == "bomb")
                {
                    Trigger(77);
                }
                else if (type == "vehicle")
                {
                    Trigger(94);
                }
                break;

            case "none_zombie_die":
                int reachedTunnelIdx = (int) list[0];
                Trigger(78, reachedTunnelIdx, (int)Operator.Equal);
                break;

            case "dragon_strike":
                Trigger(82);
                break;
            case "explore_bomb":
                int bombBgId = (int) list[0];
                TriggerAtScene(88, bombBgId);
                break;
            case "upgrade_giantz_n_play":
                Trigger(96);
                break;
            case "upgrade_goldz_n_play":
                Trigger(136);
                break;
            case "jump_in_hole":
                int holeId = (int)list[0];
                int holeBgId = (int)list[1];
                // The hole id becomes quest 103's value, which a Set-type quest compares with
                // maxProcess using GreatOrEqual.
                TriggerAtScene(103, holeBgId, holeId);
                TriggerAtScene(201, holeBgId);
                break;

            case "dragon_length":
                int dragonLength = (int) list[0];
                Trigger(115, dragonLength, (int)Operator.GreatOrEqual);
                break;
            case "tank_coin":
                Trigger(119);
                break;

            // The bus, vehicle and bomb coin events all advance quest 158.
            case "bus_coin":
                Trigger(158);
                break;
            case "vehicle_coin":
                Trigger(158);
                break;
            case "bomb_coin":
                Trigger(158);
                break;
            case "tsunami_destroy":
                string destroyedType = (string)list[0];
                Trigger(187);
                if (destroyedType == "vehicle")
                {
                    Trigger(208);
                }
                break;
            case "ninja_destroy":
                Trigger(188);
                break;
            case "tunnel_dustbin":
                int tunnelDustbins = (int)list[0];
                Trigger(194, tunnelDustbins);
                break;
            case "game_dustbin":
                int totalDustbins = (int) list[0];
                Trigger(193, totalDustbins);
                break;

            default:
                Debug.LogWarningFormat("Wrong quest action {0}", actionName);
                break;
        }
    }

    #endregion

    void Start()
    {
    }

    void Update()
    {
    }
}
