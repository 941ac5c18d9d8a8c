/*
 * Keeps a save-file record of lifetime player statistics and daily quest counters, plus an
 * in-memory record for the current game session. Load reads a TrackingData through SaveGame or
 * takes a fresh one. It then clears the daily counters if the UTC day of year changed, starts a
 * new SESSION_DATA and switches on mission collection. Gameplay reports events to TriggerAction,
 * which bumps the daily and session per-actor counters while collection is on, and updates the
 * matching lifetime totals whether or not it is. Quest code reads counts through the Progress
 * methods, and Save writes everything back on pause, on quit or on a daily reset.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGameFree;
using BayatGames.SaveGameFree.Examples;
using BayatGames.SaveGameFree.Serializers;
using BayatGames.SaveGameFree.Encoders;
using Simple_Utility_Template;
using UnityEngine;
using UnityEngine.Events;
using System.Text;

public class LocalStatisticsTracker : Singleton_Template<LocalStatisticsTracker>
{
	/// <summary>
	/// Picks which SaveGame serializer Awake creates; that choice replaces any serializer set in
	/// the inspector.
	/// </summary>
	public enum SaveFormat
	{
		XML,
		JSON,
		Binary
	}

	/// <summary>
	/// Lifetime lucky-wheel counts: total spins, and for each gift index how many times that gift
	/// was received.
	/// </summary>
	[System.Serializable]
	public class LuckySpinTrack
	{
		public int numberOfSpinTime;
		public int[] amoutRecieveGift;
		/// <summary>
		/// Sizes the gift array to GiftType.MAX so TriggerAction can index it by the gift number
		/// passed as paramValue, which must be from 0 to MAX-1.
		/// </summary>
		public LuckySpinTrack()
		{
			numberOfSpinTime = 0;
			amoutRecieveGift = new int[(int) GiftType.MAX];
		}
		/// <summary>
		/// Prints one line per gift index. It loops to GiftType.MAX rather than to the array
		/// length, so a loaded array must hold at least that many entries or the indexer throws.
		/// </summary>
		public string InfoString()
		{
			string result = "*****LuckySpinTrack ***** \n=>Number of spin time: " + numberOfSpinTime + "\n=> Reward Count: \n";
			for (int i = 0; i < (int)GiftType.MAX; i++)
			{
				string newLine = "...Reward " + i + ": " + amoutRecieveGift[i] + "\n";
				result += newLine;
			}
			return result;
		}
	}
	/// <summary>
	/// Lifetime purchase counts; hasBoughtNoAds is only ever set to true by the code here, never
	/// cleared.
	/// </summary>
	[System.Serializable]
	public struct IAPTrack
	{
		public int buySmallCoinTime;
		public int buyLargeCoinTime;
		public bool hasBoughtNoAds;
		public string InfoString()
		{
			string result = "*****IAPTrack ***** \n=>Small Coin Bought Time: " + buySmallCoinTime + "\n=> Large Coint Bought Time: " + buyLargeCoinTime + "\n=> Has Bought No Ads Pack: " + ((hasBoughtNoAds == true) ? "True" : "False") + "\n";
			return result;
		}
	}
	/// <summary>
	/// Lifetime ad counters, each bumped by one when TriggerAction receives the matching AD_
	/// action.
	/// </summary>
	[System.Serializable]
	public struct AdsTrack
	{
		public int watchIntersialAdsTime;
		public int watchRewardAdsTime;
		public int finishRewardAdsTime;
		public string InfoString()
		{
			string result = "*****AdsTrack ***** \n=>Watch Intersial Time: " + watchIntersialAdsTime + "\n=>Watch Reward Time: " + watchRewardAdsTime + "\n=>Finish Reward Time: " + finishRewardAdsTime + "\n";
			return result;
		}
	}
	/// <summary>
	/// numberOfPlayTime rises by one on each Load; lastPlayTime is set from the DateTime passed
	/// with PLAYER_PLAY_GAME.
	/// </summary>
	[System.Serializable]
	public struct PlayerData
	{
		public int numberOfPlayTime;
		public DateTime lastPlayTime;
		public string InfoString()
		{
			// ToShortDateString drops the time of day and formats the date by the current culture.
			string result = "*****PlayerData ***** \n=>Number of play time: " + numberOfPlayTime + "\n=> LastPlayTime: " + lastPlayTime.ToShortDateString() + "\n";
			return result;
		}
	}
	/// <summary>
	/// Lifetime shop totals. The gold and token amounts add the int passed as paramValue, the
	/// counts rise by one per action, and numberOfEquippedHat falls again on unequip.
	/// </summary>
	[System.Serializable]
	public struct ShopData
	{
		public int amountConsumeGold;
		public int amountConsumeToken;
		public int numberOfBoughtUpgarade;
		public int numberOfBoughtHat;
		public int numberOfEquippedHat;
		public int numberOfBoughtTheme;
		public string InfoString()
		{
			string result = "*****ShopData ***** \n=>Amount Consume Gold: " + amountConsumeGold + "\n=>Amount Consume Token: " + amountConsumeToken + "\n=>Bought Update Number: " + numberOfBoughtUpgarade
				+ "\n=>Bought Hat Number: " + numberOfBoughtHat + "\n=>Equipped Hat Number: " + numberOfEquippedHat
				+ "\n=>Bought Theme Number: " + numberOfBoughtTheme + "\n";

			return result;
		}
	}
	/// <summary>
	/// Lifetime in-game totals. numberApperBonusTime holds one slot per BonusType and is bumped for
	/// the acting BonusType on each bonus collect.
	/// </summary>
	[System.Serializable]
	public struct IngameData
	{
		public int numberOfReviveTime;
		public int numberOfHumanCollect;
		public int numberOfVehicleDestroy;
		public int numberOfMovingCarDestroy;
		public int numberOfBonusCollect;
		public int numberOfCoinsCollect;
		/// <summary>
		/// A default struct leaves this list null, so the TrackingData constructor has to create it
		/// before InfoString or TriggerAction touch it.
		/// </summary>
		public List<int> numberApperBonusTime;

		public string InfoString()
		{
			string result = "*****IngameData ***** \n=>Revive Time: " + numberOfReviveTime + "\n=>Human Collect: " + numberOfHumanCollect
				+ "\n=>Vehicle Destroy: " + numberOfVehicleDestroy + "\n=>Moving Car Destroy: " + numberOfMovingCarDestroy
				+ "\n=>Bonus Collect: " + numberOfBonusCollect + "\n=>Coin Collect: " + numberOfCoinsCollect + "\n";
			string appearData = string.Empty;
			// Loops over Count rather than BonusType.MAX, so a list of any length prints; each
			// index is cast back to BonusType to name its line.
			for (int i = 0; i < numberApperBonusTime.Count; ++i)
			{
				BonusType type = (BonusType)i;
				string appear = type.ToString() + " Appear: " + numberApperBonusTime[i] + "\n";
				appearData += appear;
			}
			result += appearData;
			return result;
		}
	}
	//	A class containing all the needed data for saving.
	[System.Serializable]
	public class TrackingData
	{
		/// <summary>
		/// Root object written to and read from the save file as one unit. Its struct members are
		/// stored inline, so code updates them through trackingData.member.field, which changes the
		/// stored value in place; copying a member into a local first would change only the copy.
		/// </summary>
		public PlayerData playerData;
		public ShopData  shopData;
		public IngameData ingameData;
		public LuckySpinTrack luckySpinData;
		public IAPTrack iapData;
		public AdsTrack adsData;
		public DIALY_MISSON_DATA dialyMissionData;
		/// <summary>
		/// Sets up the reference members that a default TrackingData would leave null. Load hands
		/// one of these to SaveGame.Load as its default value.
		/// </summary>
		public TrackingData()
		{
			luckySpinData = new LuckySpinTrack();
			// Wraps a zeroed array so the list starts with BonusType.MAX entries that can be
			// indexed directly; an empty List<int> would throw on the first indexed increment.
			ingameData.numberApperBonusTime = new List<int>(new int[(int) BonusType.MAX]);
			iapData.hasBoughtNoAds = false;
			dialyMissionData = new DIALY_MISSON_DATA();
		}
		/// <summary>
		/// Writes every section to the Unity console at error level. Save and Load both call it, so
		/// each save and each load logs a full dump.
		/// </summary>
		public void PrintData()
		{
			Debug.LogError("----------------------Tracking Data----------------------\n" +
				playerData.InfoString() + "\n" +
				shopData.InfoString() + "\n" +
				ingameData.InfoString() + "\n" +
				adsData.InfoString() + "\n" +
				iapData.InfoString() + "\n" +
				luckySpinData.InfoString() + "\n" +
                dialyMissionData.InfoString() + "\n" +
                
                "---------------------------------------------------------------" );

        }

    }
    /// <summary>
    /// Daily quest counters, saved inside TrackingData. Each list has one slot per BonusType and is
    /// indexed by the acting BonusType; the plain ints hold counts with no actor.
    /// </summary>
    [System.Serializable]
    public class DIALY_MISSON_DATA
    {
		/// <summary>
		/// UTC day of year, 1 to 366, that the counters belong to. A fresh object holds 0, which no
		/// day matches, so the first CheckNewDayAndReset on it always resets and saves.
		/// </summary>
		public int collectOnDateOfYear;
		public int collectBonusTime;
		public int buyHatTime;
		public int buyHatUsingCoinTime;
		public int buyHatUsingTokenTime;
		public int buyHatUsingAdsTime;
		public int upgradeMonsterTime;

		/// <summary>
		/// Each list is built from a zeroed array so indices 0 to BonusType.MAX-1 exist from the
		/// start; TriggerActionByActor writes to them by index and would throw on an empty list.
		/// </summary>
		public List<int> eatHumanTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> flipVehicleTime = new List<int>(new int[(int)BonusType.MAX]);
		public List<int> flipCarTime = new List<int>(new int[(int)BonusType.MAX]);
		public List<int> flipBusTime = new List<int>(new int[(int)BonusType.MAX]);
		public List<int> flipTankTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> collectCoinTime = new List<int>(new int[(int)BonusType.MAX]);
		public List<int> destroyBom = new List<int>(new int[(int)BonusType.MAX]);
		/// <summary>
		/// Compares the stored day of year with today's UTC one. On a mismatch it zeroes every
		/// daily counter, stores the new day and saves at once, so a restart keeps the reset.
		/// Example: stored 45, today 46, so all counters drop to 0 and 46 is stored; a second call
		/// on the same day changes nothing.
		/// </summary>
		public void CheckNewDayAndReset()
		{
			// UtcNow makes the day roll over at midnight UTC rather than at the player's local
			// midnight.
			DateTime now = DateTime.UtcNow;
			int currentDayOfYear = now.DayOfYear;

			if(collectOnDateOfYear != currentDayOfYear)
			{
                eatHumanTime = new List<int>(new int[(int)BonusType.MAX]);
				flipVehicleTime = new List<int>(new int[(int)BonusType.MAX]);
				flipCarTime = new List<int>(new int[(int)BonusType.MAX]);
				flipBusTime = new List<int>(new int[(int)BonusType.MAX]);
				flipTankTime = new List<int>(new int[(int)BonusType.MAX]);
				collectBonusTime = 0;
				collectCoinTime = new List<int>(new int[(int)BonusType.MAX]);
                destroyBom = new List<int>(new int[(int)BonusType.MAX]);



                collectOnDateOfYear = currentDayOfYear;
				buyHatTime = 0;
				buyHatUsingCoinTime = 0;
				buyHatUsingTokenTime = 0;
				buyHatUsingAdsTime = 0;
				upgradeMonsterTime = 0;

				// Load calls this method right after assigning trackingData, so the save written
				// here already holds the cleared counters.
				Instance.Save();
			}
		}
		/// <summary>
		/// Same zeroing as the new-day branch, but it neither checks nor updates
		/// collectOnDateOfYear, so the next CheckNewDayAndReset still compares against the stored
		/// day; it also saves through Instance.
		/// </summary>
		public void ResetDaily()
        {
            eatHumanTime = new List<int>(new int[(int)BonusType.MAX]);
            flipVehicleTime = new List<int>(new int[(int)BonusType.MAX]);
            flipCarTime = new List<int>(new int[(int)BonusType.MAX]);
            flipBusTime = new List<int>(new int[(int)BonusType.MAX]);
            flipTankTime = new List<int>(new int[(int)BonusType.MAX]);
            collectBonusTime = 0;
            collectCoinTime = new List<int>(new int[(int)BonusType.MAX]);
            destroyBom = new List<int>(new int[(int)BonusType.MAX]);

            buyHatTime = 0;
            buyHatUsingCoinTime = 0;
            buyHatUsingTokenTime = 0;
            buyHatUsingAdsTime = 0;
            upgradeMonsterTime = 0;

            Instance.Save();
        }
		/// <summary>
		/// Sums eatHumanTime over all BonusType.MAX actors; the list must hold at least that many
		/// entries.
		/// </summary>
		public int TotalHumanGetInDay()
		{
			int result = 0;
			int max = (int)BonusType.MAX;
			for(int i=0;i<max;i++)
			{
				result += eatHumanTime[i];
			}
			return result;
		}
		/// <summary>
		/// Sums flipVehicleTime, the list that INGAME_FLIP_VEHICLE feeds, across all actors.
		/// </summary>
		public int TotalDustBinGetInDay()
		{
			int result = 0;
			int max = (int)BonusType.MAX;
			for (int i = 0; i < max; i++)
			{
				result += flipVehicleTime[i];
			}
			return result;
		}
		public int TotalCarGetInDay()
		{
			int result = 0;
			int max = (int)BonusType.MAX;
			for (int i = 0; i < max; i++)
			{
				result += flipCarTime[i];
			}
			return result;
		}
		public int TotalBusGetInDay()
		{
			int result = 0;
			int max = (int)BonusType.MAX;
			for (int i = 0; i < max; i++)
			{
				result += flipBusTime[i];
			}
			return result;
		}
		public int TotalTankGetInDay()
		{
			int result = 0;
			int max = (int)BonusType.MAX;
			for (int i = 0; i < max; i++)
			{
				result += flipTankTime[i];
			}
			return result;
		}
		/// <summary>
		/// Adds the four per-kind totals. Example: 2 vehicle, 1 car, 0 bus and 3 tank flips give 6.
		/// </summary>
		public int TotalFlipVehiclesInDay()
		{
			int result = TotalDustBinGetInDay() + TotalTankGetInDay() + TotalBusGetInDay() + TotalCarGetInDay();
			return result;
		}
		/// <summary>
		/// Only the flipVehicleTime and flipCarTime totals count here; bus and tank flips are left
		/// out. Example: 2 vehicle and 1 car flips give 3.
		/// </summary>
		public int TotalFlipCarsInDay()
		{
			int result = TotalDustBinGetInDay() + TotalCarGetInDay();
			return result;
		}
		/// <summary>
		/// Same summing pattern as the other Total methods: indices 0 to BonusType.MAX-1 are
		/// walked, so the result is 0 right after a reset.
		/// </summary>
		public int TotalCoinsGetInDay()
		{
			int result = 0;
			int max = (int)BonusType.MAX;
			for (int i = 0; i < max; i++)
			{
				result += collectCoinTime[i];
			}
			return result;
		}
		public int TotalBombGetInDay()
		{
			int result = 0;
			int max = (int)BonusType.MAX;
			for (int i = 0; i < max; i++)
			{
				result += destroyBom[i];
			}
			return result;
		}
		/// <summary>
		/// Adds one to the counter for the action, at the actor's index where that counter is kept
		/// per actor. For the list cases, actor cast to int must lie in 0 to BonusType.MAX-1 or the
		/// List indexer throws ArgumentOutOfRangeException; the bonus and shop cases ignore actor.
		/// Each hat purchase counts once in buyHatTime and once in its payment counter. Actions
		/// with no case reach default and change nothing.
		/// </summary>
		public void TriggerActionByActor(COLLECT_ACTION action, BonusType actor)
		{
			switch (action)
			{
				case COLLECT_ACTION.INGAME_EAT_HUMAN:
					eatHumanTime[(int)actor] = eatHumanTime[(int)actor] + 1;
					break;
				case COLLECT_ACTION.INGAME_FLIP_VEHICLE:
					flipVehicleTime[(int) actor] = flipVehicleTime[(int) actor ] + 1;
					break;
				case COLLECT_ACTION.INGAME_FLIP_CAR:
					flipCarTime[(int) actor] = flipCarTime[(int) actor] + 1;
					break;
				case COLLECT_ACTION.INGAME_FLIP_BUS:
					flipBusTime[(int) actor] = flipBusTime[(int) actor] + 1;
					break;
				case COLLECT_ACTION.INGAME_FLIP_TANK:
					flipTankTime[(int) actor] = flipTankTime[(int) actor] + 1;
					break;
				case COLLECT_ACTION.INGAME_COLLECT_BONUS:
					collectBonusTime =  collectBonusTime + 1;
					break;
				case COLLECT_ACTION.INGAME_COLLECT_COIN:
					collectCoinTime[(int) actor] = collectCoinTime[(int) actor] + 1;
					break;
				case COLLECT_ACTION.INGAME_DESTROY_BOMB:
					destroyBom[(int) actor] = destroyBom[(int) actor] + 1;
					break;
				//	IS NOT USED
				case COLLECT_ACTION.SHOP_BUY_HAT:
					break;
				case COLLECT_ACTION.SHOP_BUY_HAT_USING_COIN:
					buyHatTime = buyHatTime + 1;
					buyHatUsingCoinTime = buyHatUsingCoinTime + 1;
					break;
				case COLLECT_ACTION.SHOP_BUY_HAT_USING_TOKEN:
					buyHatTime = buyHatTime + 1;
					buyHatUsingTokenTime = buyHatUsingTokenTime + 1;
					break;
				case COLLECT_ACTION.SHOP_BUY_HAT_USING_ADS:
					buyHatTime = buyHatTime + 1;
					buyHatUsingAdsTime = buyHatUsingAdsTime + 1;
					break;
				case COLLECT_ACTION.SHOP_UPGRADE_MONSTER:
					upgradeMonsterTime = upgradeMonsterTime + 1;
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Maps a daily quest id to its current count. Overall quests sum every actor, per-actor
		/// quests read a single index, and Des_Vehile ids add that actor's four flip lists. Ids
		/// with no case return -1.
		/// </summary>
		public int Progress(idQuest id)
		{
            switch (id)
            {
                case idQuest.Eat_Human:
                    return TotalHumanGetInDay();
                case idQuest.Flip_vehicles:
                    return TotalFlipVehiclesInDay();
                case idQuest.Flip_Cars:
                    return TotalFlipCarsInDay();
                case idQuest.Flip_Bus:
                    return this.TotalBusGetInDay();
                case idQuest.Collect_bonuses:
                    return this.collectBonusTime;
                case idQuest.Collect_Coin:
                    return this.TotalCoinsGetInDay();
                case idQuest.Des_Bomb:
                    return this.TotalBombGetInDay();
                case idQuest.Des_Bomb_Tor:
                    return this.destroyBom[(int)BonusType.Tor];
                case idQuest.Des_Bomb_Ninja:
                    return this.destroyBom[(int)BonusType.Ninja];
                case idQuest.Des_Bomb_Dragon:
                    return this.destroyBom[(int)BonusType.Dragon];
                case idQuest.Des_Bomb_Ghost:
                    return this.destroyBom[(int)BonusType.Ghost];
                case idQuest.Des_Bomb_King:
                    return this.destroyBom[(int)BonusType.King];
                case idQuest.Des_Bomb_Balloon:
                    return this.destroyBom[(int)BonusType.Balloon];
                case idQuest.Des_Bomb_Midas:
                    return this.destroyBom[(int)BonusType.Midas];
                // Each Rider quest id reads the BonusType.Kid slot, here and in the Des_Vehile,
                // Eat_Human and Col_Coin Rider cases below.
                case idQuest.Des_Bomb_Rider:
                    return this.destroyBom[(int)BonusType.Kid];
                // Example: Tor with 1 vehicle, 2 car, 0 tank and 1 bus flips gives 4.
                case idQuest.Des_Vehile_Tor:
                    return (this.flipVehicleTime[(int)BonusType.Tor] +
                        this.flipCarTime[(int)BonusType.Tor] +
                        this.flipTankTime[(int)BonusType.Tor] +
                        this.flipBusTime[(int)BonusType.Tor]);
                case idQuest.Des_Vehile_Ninja:
                    return (this.flipVehicleTime[(int)BonusType.Ninja] +
                        this.flipCarTime[(int)BonusType.Ninja] +
                        this.flipTankTime[(int)BonusType.Ninja] +
                        this.flipBusTime[(int)BonusType.Ninja]);
                case idQuest.Des_Vehile_Dragon:
                    return (this.flipVehicleTime[(int)BonusType.Dragon] +
                        this.flipCarTime[(int)BonusType.Dragon] +
                        this.flipTankTime[(int)BonusType.Dragon] +
                        this.flipBusTime[(int)BonusType.Dragon]);
                case idQuest.Des_Vehile_Ghost:
                    return (this.flipVehicleTime[(int)BonusType.Ghost] +
                        this.flipCarTime[(int)BonusType.Ghost] +
                        this.flipTankTime[(int)BonusType.Ghost] +
                        this.flipBusTime[(int)BonusType.Ghost]);
                case idQuest.Des_Vehile_King:
                    return (this.flipVehicleTime[(int)BonusType.King] +
                        this.flipCarTime[(int)BonusType.King] +
                        this.flipTankTime[(int)BonusType.King] +
                        this.flipBusTime[(int)BonusType.King]);
                case idQuest.Des_Vehile_Balloon:
                    return (this.flipVehicleTime[(int)BonusType.Balloon] +
                        this.flipCarTime[(int)BonusType.Balloon] +
                        this.flipTankTime[(int)BonusType.Balloon] +
                        this.flipBusTime[(int)BonusType.Balloon]);
                case idQuest.Des_Vehile_Midas:
                    return (this.flipVehicleTime[(int)BonusType.Midas] +
                        this.flipCarTime[(int)BonusType.Midas] +
                        this.flipTankTime[(int)BonusType.Midas] +
                        this.flipBusTime[(int)BonusType.Midas]);
                case idQuest.Des_Vehile_Rider:
                    return (this.flipVehicleTime[(int)BonusType.Kid] +
                        this.flipCarTime[(int)BonusType.Kid] +
                        this.flipTankTime[(int)BonusType.Kid] +
                        this.flipBusTime[(int)BonusType.Kid]);
                case idQuest.Eat_Human_Tor:
                    return (this.eatHumanTime[(int)BonusType.Tor]);
                case idQuest.Eat_Human_Ninja:
                    return (this.eatHumanTime[(int)BonusType.Ninja]);
                case idQuest.Eat_Human_Dragon:
                    return (this.eatHumanTime[(int)BonusType.Dragon]);
                case idQuest.Eat_Human_Ghost:
                    return (this.eatHumanTime[(int)BonusType.Ghost]);
                case idQuest.Eat_Human_King:
                    return (this.eatHumanTime[(int)BonusType.King]);
                case idQuest.Eat_Human_Balloon:
                    return (this.eatHumanTime[(int)BonusType.Balloon]);
                case idQuest.Eat_Human_Midas:
                    return (this.eatHumanTime[(int)BonusType.Midas]);
                case idQuest.Eat_Human_Rider:
                    return (this.eatHumanTime[(int)BonusType.Kid]);
                case idQuest.Col_Coin_Tor:
                    return (this.collectCoinTime[(int)BonusType.Tor]);
                case idQuest.Col_Coin_Ninja:
                    return (this.collectCoinTime[(int)BonusType.Ninja]);
                case idQuest.Col_Coin_Dragon:
                    return (this.collectCoinTime[(int)BonusType.Dragon]);
                case idQuest.Col_Coin_Ghost:
                    return (this.collectCoinTime[(int)BonusType.Ghost]);
                case idQuest.Col_Coin_Kingr:
                    return (this.collectCoinTime[(int)BonusType.King]);
                case idQuest.Col_Coin_Balloon:
                    return (this.collectCoinTime[(int)BonusType.Balloon]);
                case idQuest.Col_Coin_Midas:
                    return (this.collectCoinTime[(int)BonusType.Midas]);
                case idQuest.Col_Coin_Rider:
                    return (this.collectCoinTime[(int)BonusType.Kid]);
                case idQuest.Buy_Hat:
                    return this.buyHatTime;
                case idQuest.Buy_Hat_Coin:
                    return this.buyHatUsingCoinTime;
                case idQuest.Buy_Hat_Token:
                    return this.buyHatUsingTokenTime;
                case idQuest.Buy_Hat_Video:
                    return this.buyHatUsingAdsTime;
                case idQuest.Upgrade_Transform:
                    return this.upgradeMonsterTime;
                default:
                    return -1;
            }
		}
        /// <summary>
        /// Builds a day summary, then one block per actor, naming each block by casting its index
        /// to BonusType. It reads every list up to index BonusType.MAX-1, so all seven lists must
        /// be at least that long.
        /// </summary>
        public string InfoString()
        {
            string result = "***** Dialy Misson Data ***** \n";
            int totalHuman = this.TotalHumanGetInDay();
            int dustbin = this.TotalDustBinGetInDay();
            int car = this.TotalCarGetInDay();
            int bus = this.TotalBusGetInDay();
            int tank = this.TotalTankGetInDay();
            int coin = this.TotalCoinsGetInDay();
            int bom = this.TotalBombGetInDay();
            result = "****** Dialy Misson Data  ***** \n"
            + "=>Total human get in day: " + totalHuman +
            "\n=>Total dustbin get in day: " + dustbin +
            "\n=>Total car get in day: " + car +
            "\n=>Total bus get in day: " + bus +
            "\n=>Total tank get in day: " + tank +
            "\n=>Total coin get in day: " + coin +
            "\n=>Total bomb get in day: " + bom + "\n";
            result += "----------------- Actor data-------------------\n";
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; ++i)
            {
                string actorResult = "***** " + ((BonusType)i).ToString() + " *********\n"
                    + "=>Total human get in day: " + this.eatHumanTime[i] +
                "\n=>Total dustbin get in day: " + this.flipVehicleTime[i] +
                "\n=>Total car get in day: " + this.flipCarTime[i] +
                "\n=>Total bus get in day: " + this.flipBusTime[i] +
                "\n=>Total tank get in day: " + this.flipTankTime[i] +
                "\n=>Total coin get in day: " + this.collectCoinTime[i] +
                "\n=>Total bomb get in day: " + this.destroyBom[i] + "\n";
                actorResult += "********************************************************\n";
                result += actorResult;

            }
            return result;
        }
	}
    /// <summary>
    /// Per-session counters kept only in memory. The class is not marked Serializable, and Load
    /// replaces it with a new instance. It mirrors the daily in-game lists but has no hat or
    /// upgrade counters, and its Progress answers the _1_Game quest ids.
    /// </summary>
    public class SESSION_DATA
    {
        public int collectBonusTime;

        public List<int> eatHumanTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> flipVehicleTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> flipCarTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> flipBusTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> flipTankTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> collectCoinTime = new List<int>(new int[(int)BonusType.MAX]);
        public List<int> destroyBom = new List<int>(new int[(int)BonusType.MAX]);
        /// <summary>
        /// Despite the InDay names, these totals cover only what was counted since this object was
        /// created or last reset.
        /// </summary>
        public int TotalHumanGetInDay()
        {
            int result = 0;
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; i++)
            {
                result += eatHumanTime[i];
            }
            return result;
        }
        public int TotalDustBinGetInDay()
        {
            int result = 0;
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; i++)
            {
                result += flipVehicleTime[i];
            }
            return result;
        }
        public int TotalCarGetInDay()
        {
            int result = 0;
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; i++)
            {
                result += flipCarTime[i];
            }
            return result;
        }
        public int TotalBusGetInDay()
        {
            int result = 0;
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; i++)
            {
                result += flipBusTime[i];
            }
            return result;
        }
        public int TotalTankGetInDay()
        {
            int result = 0;
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; i++)
            {
                result += flipTankTime[i];
            }
            return result;
        }
        public int TotalFlipVehiclesInDay()
        {
            int result = TotalDustBinGetInDay() + TotalTankGetInDay() + TotalBusGetInDay() + TotalCarGetInDay();
            return result;
        }
        public int TotalFlipCarsInDay()
        {
            int result = TotalDustBinGetInDay() + TotalCarGetInDay();
            return result;
        }
        public int TotalCoinsGetInDay()
        {
            int result = 0;
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; i++)
            {
                result += collectCoinTime[i];
            }
            return result;
        }
        public int TotalBombGetInDay()
        {
            int result = 0;
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; i++)
            {
                result += destroyBom[i];
            }
            return result;
        }
        /// <summary>
        /// Same layout as the daily InfoString; the per-actor lines keep the "in day" wording even
        /// though the numbers are session counts.
        /// </summary>
        public string InfoString()
        {
            string result = " * ****Session Misson Data * **** \n";
            int totalHuman = this.TotalHumanGetInDay();
            int dustbin = this.TotalDustBinGetInDay();
            int car = this.TotalCarGetInDay();
            int bus = this.TotalBusGetInDay();
            int tank = this.TotalTankGetInDay();
            int coin = this.TotalCoinsGetInDay();
            int bom = this.TotalBombGetInDay();
            result = "******Session Misson Data  ***** \n"
            + "=>Total human get in session: " + totalHuman +
            "\n=>Total dustbin get in session: " + dustbin +
            "\n=>Total car get in session: " + car +
            "\n=>Total bus get in session: " + bus +
            "\n=>Total tank get in session: " + tank +
            "\n=>Total coin get in session: " + coin +
            "\n=>Total bomb get in session: " + bom + "\n";
            result += "----------------- Actor data-------------------\n";
            int max = (int)BonusType.MAX;
            for (int i = 0; i < max; ++i)
            {
                string actorResult = "***** " + ((BonusType)i).ToString() + " *********\n"
                    + "=>Total human get in day: " + this.eatHumanTime[i] +
                "\n=>Total dustbin get in day: " + this.flipVehicleTime[i] +
                "\n=>Total car get in day: " + this.flipCarTime[i] +
                "\n=>Total bus get in day: " + this.flipBusTime[i] +
                "\n=>Total tank get in day: " + this.flipTankTime[i] +
                "\n=>Total coin get in day: " + this.collectCoinTime[i] +
                "\n=>Total bomb get in day: " + this.destroyBom[i] + "\n";
                actorResult += "********************************************************\n";
                result += actorResult;

            }
            return result;
        }
        /// <summary>
        /// Same in-game increments as the daily version. Shop actions have no case here and fall to
        /// default, so session data records no purchases.
        /// </summary>
        public void TriggerActionByActor(COLLECT_ACTION action, BonusType actor)
        {
            switch (action)
            {
                case COLLECT_ACTION.INGAME_EAT_HUMAN:
                    eatHumanTime[(int)actor] = eatHumanTime[(int)actor] + 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_VEHICLE:
                    flipVehicleTime[(int)actor] = flipVehicleTime[(int)actor] + 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_CAR:
                    flipCarTime[(int)actor] = flipCarTime[(int)actor] + 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_BUS:
                    flipBusTime[(int)actor] = flipBusTime[(int)actor] + 1;
                    break;
                case COLLECT_ACTION.INGAME_FLIP_TANK:
                    flipTankTime[(int)actor] = flipTankTime[(int)actor] + 1;
                    break;
                case COLLECT_ACTION.INGAME_COLLECT_BONUS:
                    collectBonusTime = collectBonusTime + 1;
                    break;
                case COLLECT_ACTION.INGAME_COLLECT_COIN:
                    collectCoinTime[(int)actor] = collectCoinTime[(int)actor] + 1;
                    break;
                case COLLECT_ACTION.INGAME_DESTROY_BOMB:
                    destroyBom[(int)actor] = destroyBom[(int)actor] + 1;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Maps a _1_Game quest id to its session count, returning -1 for any id without a case.
        /// Flip_Cars_1_Game again counts only the vehicle and car lists.
        /// </summary>
        public int Progress(idQuest id)
        {
            switch (id)
            {
                case idQuest.Flip_vehicles_1_Game:
                    return TotalFlipVehiclesInDay();
                case idQuest.Flip_Cars_1_Game:
                    return TotalFlipCarsInDay();
                case idQuest.Flip_Bus_1_Game:
                    return this.TotalBusGetInDay();
                case idQuest.Flip_Tank_1_Game:
                    return this.TotalTankGetInDay();
                case idQuest.Collect_bonuses_1_Game:
                    return this.collectBonusTime;
                case idQuest.Collect_Coin_1_Game:
                    return this.TotalCoinsGetInDay();
                case idQuest.Des_Bomb_1_Game:
                    return this.TotalBombGetInDay();
                case idQuest.Des_Bomb_Tor_1_Game:
                    return this.destroyBom[(int)BonusType.Tor];
                case idQuest.Des_Bomb_Ninja_1_Game:
                    return this.destroyBom[(int)BonusType.Ninja];
                case idQuest.Des_Bomb_Dragon_1_Game:
                    return this.destroyBom[(int)BonusType.Dragon];
                case idQuest.Des_Bomb_Ghost_1_Game:
                    return this.destroyBom[(int)BonusType.Ghost];
                case idQuest.Des_Bomb_King_1_Game:
                    return this.destroyBom[(int)BonusType.King];
                case idQuest.Des_Bomb_Balloon_1_Game:
                    return this.destroyBom[(int)BonusType.Balloon];
                case idQuest.Des_Bomb_Midas_1_Game:
                    return this.destroyBom[(int)BonusType.Midas];
                case idQuest.Des_Bomb_Rider_1_Game:
                    return this.destroyBom[(int)BonusType.Kid];
                case idQuest.Des_Vehile_Tor_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.Tor] +
                        this.flipCarTime[(int)BonusType.Tor] +
                        this.flipTankTime[(int)BonusType.Tor] +
                        this.flipBusTime[(int)BonusType.Tor]);
                case idQuest.Des_Vehile_Ninja_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.Ninja] +
                        this.flipCarTime[(int)BonusType.Ninja] +
                        this.flipTankTime[(int)BonusType.Ninja] +
                        this.flipBusTime[(int)BonusType.Ninja]);
                case idQuest.Des_Vehile_Dragon_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.Dragon] +
                        this.flipCarTime[(int)BonusType.Dragon] +
                        this.flipTankTime[(int)BonusType.Dragon] +
                        this.flipBusTime[(int)BonusType.Dragon]);
                case idQuest.Des_Vehile_Ghost_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.Ghost] +
                        this.flipCarTime[(int)BonusType.Ghost] +
                        this.flipTankTime[(int)BonusType.Ghost] +
                        this.flipBusTime[(int)BonusType.Ghost]);
                case idQuest.Des_Vehile_King_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.King] +
                        this.flipCarTime[(int)BonusType.King] +
                        this.flipTankTime[(int)BonusType.King] +
                        this.flipBusTime[(int)BonusType.King]);
                case idQuest.Des_Vehile_Balloon_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.Balloon] +
                        this.flipCarTime[(int)BonusType.Balloon] +
                        this.flipTankTime[(int)BonusType.Balloon] +
                        this.flipBusTime[(int)BonusType.Balloon]);
                case idQuest.Des_Vehile_Midas_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.Midas] +
                        this.flipCarTime[(int)BonusType.Midas] +
                        this.flipTankTime[(int)BonusType.Midas] +
                        this.flipBusTime[(int)BonusType.Midas]);
                case idQuest.Des_Vehile_Rider_1_Game:
                    return (this.flipVehicleTime[(int)BonusType.Kid] +
                        this.flipCarTime[(int)BonusType.Kid] +
                        this.flipTankTime[(int)BonusType.Kid] +
                        this.flipBusTime[(int)BonusType.Kid]);
                case idQuest.Eat_Human_Tor_1_Game:
                    return (this.eatHumanTime[(int)BonusType.Tor]);
                case idQuest.Eat_Human_Ninja_1_Game:
                    return (this.eatHumanTime[(int)BonusType.Ninja]);
                case idQuest.Eat_Human_Dragon_1_Game:
                    return (this.eatHumanTime[(int)BonusType.Dragon]);
                case idQuest.Eat_Human_Ghost_1_Game:
                    return (this.eatHumanTime[(int)BonusType.Ghost]);
                case idQuest.Eat_Human_King_1_Game:
                    return (this.eatHumanTime[(int)BonusType.King]);
                case idQuest.Eat_Human_Balloon_1_Game:
                    return (this.eatHumanTime[(int)BonusType.Balloon]);
                case idQuest.Eat_Human_Midas_1_Game:
                    return (this.eatHumanTime[(int)BonusType.Midas]);
                case idQuest.Eat_Human_Rider_1_Game:
                    return (this.eatHumanTime[(int)BonusType.Kid]);
                case idQuest.Col_Coin_Tor_1_Game:
                    return (this.collectCoinTime[(int)BonusType.Tor]);
                case idQuest.Col_Coin_Ninja_1_Game:
                    return (this.collectCoinTime[(int)BonusType.Ninja]);
                case idQuest.Col_Coin_Dragon_1_Game:
                    return (this.collectCoinTime[(int)BonusType.Dragon]);
                case idQuest.Col_Coin_Ghost_1_Game:
                    return (this.collectCoinTime[(int)BonusType.Ghost]);
                case idQuest.Col_Coin_Kingr_1_Game:
                    return (this.collectCoinTime[(int)BonusType.King]);
                case idQuest.Col_Coin_Balloon_1_Game:
                    return (this.collectCoinTime[(int)BonusType.Balloon]);
                case idQuest.Col_Coin_Midas_1_Game:
                    return (this.collectCoinTime[(int)BonusType.Midas]);
                case idQuest.Col_Coin_Rider_1_Game:
                    return (this.collectCoinTime[(int)BonusType.Kid]);
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Zeroes the counters in memory only; unlike ResetDaily it does not save.
        /// </summary>
        public void ResetSession()
        {
            eatHumanTime = new List<int>(new int[(int)BonusType.MAX]);
            flipVehicleTime = new List<int>(new int[(int)BonusType.MAX]);
            flipCarTime = new List<int>(new int[(int)BonusType.MAX]);
            flipBusTime = new List<int>(new int[(int)BonusType.MAX]);
            flipTankTime = new List<int>(new int[(int)BonusType.MAX]);
            collectBonusTime = 0;
            collectCoinTime = new List<int>(new int[(int)BonusType.MAX]);
            destroyBom = new List<int>(new int[(int)BonusType.MAX]);
        }
    }
    /// <summary>
    /// Event kinds for TriggerAction. Each group takes a block of numbers below its LIMIT_ marker:
    /// in-game 0 to 8, shop 101 to 108, IAP 201 to 203, ads 301 to 303, lucky 401 to 402, and play
    /// 501. A new member should stay below its group's marker, and reordering a group shifts the
    /// numbers of its later members.
    /// </summary>
    public enum COLLECT_ACTION
    {
        //   ---InGame Action
            
            INGAME_EAT_HUMAN,
            INGAME_FLIP_VEHICLE,
            INGAME_FLIP_CAR,
            INGAME_FLIP_BUS,
            INGAME_FLIP_TANK,
            INGAME_COLLECT_BONUS,
            INGAME_COLLECT_COIN,
            INGAME_DESTROY_BOMB,
            INGAME_REBORN,
        /// <summary>
        /// No switch here handles the LIMIT markers, so passing one to TriggerAction changes
        /// nothing.
        /// </summary>
        LIMIT_INGAME_ACTION = 100,
        //   ---------
        //  Shop Action
            SHOP_BUY_HAT = 101,
            SHOP_BUY_HAT_USING_COIN,
            SHOP_BUY_HAT_USING_TOKEN,
            SHOP_BUY_HAT_USING_ADS,
            SHOP_EQUIP_HAT,
            SHOP_UNEQUIP_HAT,
            SHOP_UPGRADE_MONSTER,
            SHOP_BUY_THEME,
        LIMIT_SHOP_ACTION = 200,
        //Iap Action
            IAP_BUY_SMALL_PACK = 201,
            IAP_BUY_LARGE_PACK,
            IAP_BUY_NOAD_PACK,
        LIMIT_IAP_ACTION = 300,
        //Ad Action
            AD_WATCH_INTERSIAL = 301,
            AD_WATCH_REWARD,
            AD_FINISH_REWARD,
        LIMIT_AD_ACTION = 400,
        //Lucky action
            LUCKY_SPIN_WHEEL = 401,
            LUCKY_RECIEVE_REWARD,
        LIMIT_LUCKY_ACTION = 500,
        /// <summary>
        /// Carries a DateTime in paramValue, which TriggerAction stores as lastPlayTime.
        /// </summary>
        PLAYER_PLAY_GAME = 501,
        LIMIT_PLAYER_ACTION = 600,
    }

	//Which save format?
	[Tooltip("Which serialization format?")]
	public LocalStatisticsTracker.SaveFormat format = LocalStatisticsTracker.SaveFormat.JSON;

    /// <summary>
    /// Counters for the current session only; Load replaces this object, and TriggerAction writes
    /// to it only while collection is on.
    /// </summary>
    public SESSION_DATA sessionData = new SESSION_DATA();
    public bool loadOnStart = true;
    //    The key or name of the file from the SavGamePath
	public string identifier = "LocalStatisticsTracker";
	//	Save using encryption?
	[Tooltip("Encode the data?")]
	public bool encode;
	//	If you leave it blank this will reset to it's default value.

	[Tooltip("If you leave it blank this will reset to it's default value.")]
	public string encodePassword = string.Empty;
	//	If you leave it blank this will reset to it's default value.
	[Tooltip("If you leave it blank this will reset to it's default value.")]
	public ISaveGameSerializer serializer;
	//	If you leave it blank this will reset to it's default value.
	[Tooltip("If you leave it blank this will reset to it's default value.")]
	public ISaveGameEncoder encoder;
	//	If you leave it blank this will reset to it's default value.
	[Tooltip("If you leave it blank this will reset to it's default value.")]
	public Encoding encoding;

	//	Where to save? (PersistentDataPath highly recommended).
	[Tooltip("Where to save? (PersistentDataPath highly recommended).")]
	public SaveGamePath savePath;

    /// <summary>
    /// Gate for the daily and session counters in TriggerAction. It starts false and Load turns it
    /// on through RequestCollectDataForMission; while it is false, events update only the lifetime
    /// totals.
    /// </summary>
    bool isCollectingDialyMissionData = false;
	//	Internal reference of the saved data.
    public TrackingData trackingData;

    //Awak is called both for enabled and disable gameobject
    protected virtual void Awake ()
	{
		// Fills each blank setting from SaveGame's static defaults. Load and Save pass these
		// values straight to SaveGame, so they should run only after Awake.
		if (string.IsNullOrEmpty (this.encodePassword)) {
			this.encodePassword = SaveGame.EncodePassword;
		}
		if (serializer == null) {
			serializer = SaveGame.Serializer;
		}
		if (encoder == null) {
			encoder = SaveGame.Encoder;
		}
		if (encoding == null) {
			encoding = SaveGame.DefaultEncoding;
		}

		// For each of the three formats this replaces the serializer just chosen, so the format
		// field decides the serializer over both the inspector value and the SaveGame default. A
		// file has to be read with the same format it was written in.
		switch (format) {
		case LocalStatisticsTracker.SaveFormat.Binary:
			serializer = new SaveGameBinarySerializer ();
			break;
		case LocalStatisticsTracker.SaveFormat.JSON:
			serializer = new SaveGameJsonSerializer ();
			break;
		case LocalStatisticsTracker.SaveFormat.XML:
			serializer = new SaveGameXmlSerializer ();
			break;
		}
	}

    private void Start()
    {
    }

    private void OnApplicationQuit ()
	{
		// Save calls trackingData.PrintData(), which would throw on null, so nothing is saved
		// until Load has run.
		if (trackingData != null) {
			//save local data
			Save ();
		}
	}

	private void OnApplicationPause (bool pauseStatus)
	{
		// Saves only when the app is being paused (pauseStatus true); resuming does nothing.
		if (pauseStatus)
        {
			if (trackingData != null)
			{
                //save local data
                Save ();
			}
		}
    }

    //Use this function to normally save data.
    public void Save(){

		// Writes the whole TrackingData under identifier with the settings Awake resolved, then
		// logs it. trackingData must be non-null, since Save has no null check of its own and
		// PrintData would throw.
		SaveGame.Save<TrackingData> (identifier, trackingData, encode, encodePassword, serializer, encoder, encoding, savePath);
        trackingData.PrintData();

    }
    /// <summary>
    /// Must run after Awake and before any TriggerAction, because TriggerAction dereferences
    /// trackingData without a check. In order, it reads or creates the data, applies the daily
    /// reset, logs, starts a fresh session, counts the play, sets up notifications and turns on
    /// mission collection.
    /// </summary>
    public void Load()
    {
        //  Load saved data or create a new one if doesn't exist.
        trackingData = SaveGame.Load<TrackingData>(identifier, new TrackingData(), encode, encodePassword, serializer, encoder, encoding, savePath);
		// Runs right after loading so that earlier days' counters are cleared before any event of
		// the new day is added; it may save at once.
		trackingData.dialyMissionData.CheckNewDayAndReset();
        trackingData.PrintData();
		// A new SESSION_DATA drops any counts made before this Load.
		sessionData = new SESSION_DATA();

		// Goes through Instance rather than this; the two are the same object only when this
		// tracker is the singleton instance. Example: a first launch loads 0 and stores 1.
		LocalStatisticsTracker.Instance.trackingData.playerData.numberOfPlayTime++;	
        // After the increment, any loaded count of 0 or more reaches at least 1. Example: a first
        // launch goes from 0 to 1 and passes this check.
        if (LocalStatisticsTracker.Instance.trackingData.playerData.numberOfPlayTime >= 1)
        {
            PushNotificationManager.Instance.initNotification();
        }
        // Enabled last, after trackingData and sessionData are both in place.
        Instance.RequestCollectDataForMission(true);//Start collect data for quest
    }

    /// <summary>
    /// Passing false stops the daily and session counting; the lifetime totals in TriggerAction
    /// keep updating either way.
    /// </summary>
    public void RequestCollectDataForMission(bool isTurnOn)
    {
        this.isCollectingDialyMissionData = isTurnOn;
    }
    //	 event when trigger new action like collect bonous, coin, fly car, etc...
    public void TriggerAction(COLLECT_ACTION action,object paramValue = null, BonusType actor = BonusType.None)
    {
        // While collection is on, the same action and actor go to both the daily and the session
        // counters. Neither is saved here; the daily counts reach the file at the next Save.
        if (this.isCollectingDialyMissionData == true)
        {
            this.trackingData.dialyMissionData.TriggerActionByActor(action, actor); //dialy quest data
            this.sessionData.TriggerActionByActor(action, actor);
		}
        // The lifetime totals below update on every call regardless of the collection flag, and
        // every case that writes needs Load to have run. INGAME_DESTROY_BOMB, SHOP_BUY_HAT and
        // actions with no case change nothing here.
        switch (action)
        {
            case COLLECT_ACTION.INGAME_COLLECT_BONUS:
                this.trackingData.ingameData.numberOfBonusCollect = this.trackingData.ingameData.numberOfBonusCollect + 1;
                // actor doubles as the index into numberApperBonusTime, so a bonus collect must
                // pass a BonusType whose value lies in 0 to MAX-1; if the caller omits it, the
                // default argument is used as the index.
                this.trackingData.ingameData.numberApperBonusTime[(int)actor] = this.trackingData.ingameData.numberApperBonusTime[(int)actor] + 1;
                break;
            case COLLECT_ACTION.INGAME_COLLECT_COIN:
                this.trackingData.ingameData.numberOfCoinsCollect = this.trackingData.ingameData.numberOfCoinsCollect + 1;
                break;
            case COLLECT_ACTION.INGAME_DESTROY_BOMB:
                break;
            case COLLECT_ACTION.INGAME_EAT_HUMAN:
                this.trackingData.ingameData.numberOfHumanCollect = this.trackingData.ingameData.numberOfHumanCollect + 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_BUS:
                // All four flip actions add to the single numberOfVehicleDestroy total, with no
                // split by vehicle kind.
                this.trackingData.ingameData.numberOfVehicleDestroy = this.trackingData.ingameData.numberOfVehicleDestroy + 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_CAR:
                this.trackingData.ingameData.numberOfVehicleDestroy = this.trackingData.ingameData.numberOfVehicleDestroy + 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_TANK:
                this.trackingData.ingameData.numberOfVehicleDestroy = this.trackingData.ingameData.numberOfVehicleDestroy + 1;
                break;
            case COLLECT_ACTION.INGAME_FLIP_VEHICLE:
                this.trackingData.ingameData.numberOfVehicleDestroy = this.trackingData.ingameData.numberOfVehicleDestroy + 1;
                break;
            case COLLECT_ACTION.INGAME_REBORN:
                this.trackingData.ingameData.numberOfReviveTime = this.trackingData.ingameData.numberOfReviveTime + 1;
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT:
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT_USING_ADS:
                // Ad-bought hats raise the hat count but add nothing to the gold or token totals,
                // and paramValue is not read.
                this.trackingData.shopData.numberOfBoughtHat = this.trackingData.shopData.numberOfBoughtHat + 1;
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT_USING_COIN:
                this.trackingData.shopData.numberOfBoughtHat = this.trackingData.shopData.numberOfBoughtHat + 1;
                // paramValue must be a boxed int here; null throws NullReferenceException on
                // unboxing, and any other boxed type throws InvalidCastException. Example: a
                // 250-gold hat with 1000 already spent stores 1250.
                this.trackingData.shopData.amountConsumeGold = this.trackingData.shopData.amountConsumeGold + (int)paramValue;
                break;
            case COLLECT_ACTION.SHOP_BUY_HAT_USING_TOKEN:
                this.trackingData.shopData.numberOfBoughtHat = this.trackingData.shopData.numberOfBoughtHat + 1;
                this.trackingData.shopData.amountConsumeToken = this.trackingData.shopData.amountConsumeToken + (int)paramValue;
                break;
            case COLLECT_ACTION.SHOP_BUY_THEME:
                this.trackingData.shopData.numberOfBoughtTheme = this.trackingData.shopData.numberOfBoughtTheme + 1;
                // Theme prices go into amountConsumeToken, the same total that token-bought hats
                // add to, so that total mixes both kinds of spending.
                this.trackingData.shopData.amountConsumeToken = this.trackingData.shopData.amountConsumeToken + (int)paramValue;
                break;
            case COLLECT_ACTION.SHOP_EQUIP_HAT:
                this.trackingData.shopData.numberOfEquippedHat = this.trackingData.shopData.numberOfEquippedHat + 1;
                break;
            case COLLECT_ACTION.SHOP_UNEQUIP_HAT:
                // Unequipping lowers the count, so it follows hats currently equipped rather than
                // equip actions; an unequip without a prior equip takes it below zero.
                this.trackingData.shopData.numberOfEquippedHat = this.trackingData.shopData.numberOfEquippedHat - 1;
                break;
            case COLLECT_ACTION.SHOP_UPGRADE_MONSTER:
                this.trackingData.shopData.numberOfBoughtUpgarade = this.trackingData.shopData.numberOfBoughtUpgarade + 1;
                break;
            case COLLECT_ACTION.AD_WATCH_INTERSIAL:
                this.trackingData.adsData.watchIntersialAdsTime = this.trackingData.adsData.watchIntersialAdsTime + 1;
                break;
            case COLLECT_ACTION.AD_WATCH_REWARD:
                this.trackingData.adsData.watchRewardAdsTime = this.trackingData.adsData.watchRewardAdsTime + 1;
                break;
            case COLLECT_ACTION.AD_FINISH_REWARD:
                this.trackingData.adsData.finishRewardAdsTime = this.trackingData.adsData.finishRewardAdsTime + 1;
                break;
            case COLLECT_ACTION.IAP_BUY_SMALL_PACK:
                this.trackingData.iapData.buySmallCoinTime = this.trackingData.iapData.buySmallCoinTime + 1;
                break;
            case COLLECT_ACTION.IAP_BUY_LARGE_PACK:
                this.trackingData.iapData.buyLargeCoinTime = this.trackingData.iapData.buyLargeCoinTime + 1;
                break;
            case COLLECT_ACTION.IAP_BUY_NOAD_PACK:
                // Set to true and never set back, so repeat purchases leave it unchanged.
                this.trackingData.iapData.hasBoughtNoAds = true;
               
                break;
            case COLLECT_ACTION.LUCKY_RECIEVE_REWARD:
                // paramValue is the gift index into amoutRecieveGift, which is sized GiftType.MAX;
                // it must be a boxed int from 0 to MAX-1.
                this.trackingData.luckySpinData.amoutRecieveGift[(int)paramValue] = this.trackingData.luckySpinData.amoutRecieveGift[(int)paramValue] + 1;
                break;
            case COLLECT_ACTION.LUCKY_SPIN_WHEEL:
                this.trackingData.luckySpinData.numberOfSpinTime = this.trackingData.luckySpinData.numberOfSpinTime + 1;
                break;
            case COLLECT_ACTION.PLAYER_PLAY_GAME:
                // Unboxing needs a boxed DateTime; any other value throws before lastPlayTime
                // changes.
                this.trackingData.playerData.lastPlayTime = (DateTime)paramValue;
                break;
        }
        
    }
}
